/*
 * Xamarin.Forms page, compiled from XAML and mapped to IMudaValorView, whose binding context is
 * also reachable through IXFView.
 */
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.Telas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IMudaValorView))]
    public partial class MudaValor : XFViewBase, IMudaValorView,IXFView 
    {
        public MudaValor()
        {
            InitializeComponent();

           
        }

        /// <summary>
        /// Forwards to the page's own BindingContext, so a value set through IXFView reaches the
        /// XAML bindings.
        /// </summary>
        object IXFView.BindingContext
        {
            get => base.BindingContext;
            set => base.BindingContext = value;
        }
    }

}
