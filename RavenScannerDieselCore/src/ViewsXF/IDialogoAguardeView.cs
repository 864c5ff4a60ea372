namespace Raven.ScannerDiesel.Core.ViewsXF
{
    /// <summary>
    /// Wait dialog.
    /// </summary>
    public interface IDialogoAguardeView : IXFDialogView
    {
    }
}
