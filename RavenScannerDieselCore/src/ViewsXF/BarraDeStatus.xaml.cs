/*
 * Code-behind for a compiled XAML status bar view, mapped to IBarraDeStatusView through the
 * ViewMapping attribute.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    [ViewMapping(typeof(IBarraDeStatusView))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ManualSizing]
    public partial class BarraDeStatus : XFViewBase, IBarraDeStatusView
    {
        public BarraDeStatus()
        {
            // Builds the controls declared in the paired XAML file; named elements stay null until
            // this runs.
            InitializeComponent();
        }
    }
}
