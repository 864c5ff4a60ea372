/*
 * Xamarin.Forms page whose constructor builds the controls declared in its XAML markup, which is
 * compiled at build time.
 */
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Leituras
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(ILeiturasView))]
    public partial class Leituras : LeiturasViewBase
    {
        public Leituras()
        {
            // Creates the XAML-declared controls; named control fields stay null until this call
            // runs.
            InitializeComponent();
        }
    }
}
