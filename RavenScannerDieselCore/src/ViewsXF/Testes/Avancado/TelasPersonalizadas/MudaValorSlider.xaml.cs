/*
 * Xamarin.Forms page for IMudaValorSliderView, tagged with ViewMapping, with its XAML compiled at
 * build time.
 */
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas
{
    [ViewMapping(typeof(IMudaValorSliderView))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MudaValorSlider : XFViewBase, IMudaValorSliderView
    {
        public MudaValorSlider()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The explicit IXFView member forwards to the inherited BindingContext, so a value set
        /// through the interface becomes the page's own binding context.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
