/*
 * Xamarin.Forms page built from compiled XAML, tagged with ViewMapping for ITelaExemploView, and
 * exposing its binding context through IXFView.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(ITelaExemploView))]
    public partial class TelaExemplo : XFViewBase,ITelaExemploView,IXFView
    {
        public TelaExemplo()
        {
            // Builds the controls declared in the XAML, so it must run before the page uses any of
            // them.
            InitializeComponent();
        }

        /// <summary>
        /// Forwards to the page's own BindingContext, so a value set through IXFView rebinds the
        /// page.
        /// </summary>
        object IXFView.BindingContext
        {
            get{ return base.BindingContext; }
            set{ base.BindingContext = value; }
        }
    }
}
