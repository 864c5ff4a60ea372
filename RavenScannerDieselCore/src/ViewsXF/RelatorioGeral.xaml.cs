/*
 * Code-behind for a compiled XAML view bound to IRelatorioGeralView; ScrollToTop jumps its scroll
 * view back to the origin.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    [ViewMapping(typeof(IRelatorioGeralView))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RelatorioGeral : XFViewBase, IRelatorioGeralView
    {
        public RelatorioGeral()
        {
            InitializeComponent();
        }

        public void ScrollToTop()
        {
            // Passing false jumps without animation; the returned task is not awaited, so the call
            // returns at once.
            scroll.ScrollToAsync(0, 0, false);
        }
    }
}
