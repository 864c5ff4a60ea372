namespace Raven.ScannerDiesel.Core.ViewsXF
{
    /// <summary>
    /// Main menu.
    /// </summary>
    public interface IMenuPrincipalView : IXFView
    {
    }
}
