namespace Raven.ScannerDiesel.Core.ViewsXF
{
    /// <summary>
    /// Expansion-file download screen.
    /// </summary>
    public interface IExpansionFileDownloaderView : IXFView
    {
    }
}
