namespace Raven.ScannerDiesel.Core.ViewsXF
{
    /// <summary>
    /// Confirmation dialog.
    /// </summary>
    public interface IDialogoConfirmarView : IXFDialogView
    {
    }
}
