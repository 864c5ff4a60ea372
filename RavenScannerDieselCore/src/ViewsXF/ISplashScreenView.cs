namespace Raven.ScannerDiesel.Core.ViewsXF
{
    /// <summary>
    /// Splash screen.
    /// </summary>
    public interface ISplashScreenView : IXFView
    {
    }
}
