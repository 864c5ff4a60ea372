/*
 * Adds no members; it only joins the IXFView and ISubViewHost contracts.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado
{
    public interface IEfetuarAjusteView : IXFView, ISubViewHost
    {
    }
}
