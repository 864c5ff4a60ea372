namespace Raven.ScannerDiesel.Core.ViewsXF
{
    /// <summary>
    /// Status bar.
    /// </summary>
    public interface IBarraDeStatusView : IXFView
    {
    }
}
