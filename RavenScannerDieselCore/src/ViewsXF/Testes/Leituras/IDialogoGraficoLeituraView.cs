/*
 * Declares no members; every member comes from the IXFDialogView contract it extends.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Leituras
{
    public interface IDialogoGraficoLeituraView : IXFDialogView
    {
    }
}
