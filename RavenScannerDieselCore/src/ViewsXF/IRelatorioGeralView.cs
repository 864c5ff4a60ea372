/*
 * View contract that adds a scroll-to-top call to IXFView and IView.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF
{
    public interface IRelatorioGeralView : IXFView, IView
    {
        void ScrollToTop();
    }
}
