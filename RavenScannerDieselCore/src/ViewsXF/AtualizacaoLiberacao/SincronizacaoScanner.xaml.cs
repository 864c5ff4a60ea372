/*
 * Xamarin.Forms page with compiled XAML, registered as the view for ISincronizacaoScannerView.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.AtualizacaoLiberacao
{
    using Presenter.AtualizacaoLiberacao;
    using Xaml;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(ISincronizacaoScannerView))]
    public partial class SincronizacaoScanner : XFViewBase, ISincronizacaoScannerView
    {
        public SincronizacaoScanner()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }

        /// <summary>
        /// Passes the IXFView binding context through to the page's own BindingContext, so its XAML
        /// bindings see the value set through the interface.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
