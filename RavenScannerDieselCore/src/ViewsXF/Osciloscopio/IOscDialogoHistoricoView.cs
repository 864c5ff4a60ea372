/*
 * Dialog view contract whose only added member sets the slider's maximum value.
 */
using Raven.ScannerDiesel.Core.ViewsXF;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    public interface IOscDialogoHistoricoView : IXFDialogView
    {
        void AtualizarSliderMaximo(double maximo);
    }
}
