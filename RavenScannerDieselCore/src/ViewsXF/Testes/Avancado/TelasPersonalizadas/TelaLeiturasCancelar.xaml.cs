/*
 * A Xamarin.Forms view for ITelaLeiturasCancelarView whose layout comes from compiled XAML and
 * which shares the page's binding context with IXFView callers.
 */
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas;
using Raven.ScannerDiesel.Core.ViewsXF;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(ITelaLeiturasCancelarView))]
    public partial class TelaLeiturasCancelar : XFViewBase, ITelaLeiturasCancelarView, IXFSubView, ISubView, IView, IXFView
    {
        public TelaLeiturasCancelar()
        {
            // Builds the controls declared in the XAML, so they exist only after this call.
            InitializeComponent();
        }

        /// <summary>
        /// Reads and writes go to the base BindingContext, so a view model set through IXFView is
        /// the one the XAML bindings use.
        /// </summary>
        object IXFView.BindingContext
        {
            get
            {
                return base.BindingContext;
            }
            set
            {
                base.BindingContext = value;
            }
        }
    }
}
