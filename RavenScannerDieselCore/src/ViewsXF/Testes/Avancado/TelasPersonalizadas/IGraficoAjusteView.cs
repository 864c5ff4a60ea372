/*
 * Declares no members; the sub view contract comes entirely from IXFSubView.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas
{
    public interface IGraficoAjusteView : IXFSubView
    {
    }
}
