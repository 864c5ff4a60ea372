/*
 * Xamarin.Forms page registered for IFalhasAjusteView that loads its compiled XAML and exposes its
 * binding context through the IXFView interface.
 */
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas;
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.Telas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IFalhasAjusteView))]
    public partial class FalhasAjuste : XFViewBase, IFalhasAjusteView
    {
        public FalhasAjuste()
        {
            // Builds the controls declared in the XAML; they exist only after this call.
            InitializeComponent();
        }

        /// <summary>
        /// Forwards to the page's own BindingContext, so a value set through IXFView reaches the
        /// XAML bindings.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
