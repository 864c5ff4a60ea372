namespace Raven.ScannerDiesel.Core.ViewsXF
{
    /// <summary>
    /// Scanner module selection screen.
    /// </summary>
    public interface ISelecionarModuloScannerView : IXFView
    {
    }
}
