/*
 * Xamarin.Forms splash page, tagged for ISplashScreenView and full-screen display, whose only
 * logic is loading its compiled XAML.
 */
using Raven.ScannerDiesel.Core.Presenter;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    [ViewMapping(typeof(ISplashScreenView))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [FullScreen]
    public partial class SplashScreen : XFViewBase, ISplashScreenView
    {
        public SplashScreen()
        {
            // Builds the XAML-defined content; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
