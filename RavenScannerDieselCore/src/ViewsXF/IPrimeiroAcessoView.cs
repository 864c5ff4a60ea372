namespace Raven.ScannerDiesel.Core.ViewsXF
{
    /// <summary>
    /// First-run screen.
    /// </summary>
    public interface IPrimeiroAcessoView : IXFView
    {
    }
}
