/*
 * Xamarin.Forms page for IModuloScannerView that loads its compiled XAML and exposes its binding
 * context through IXFView.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Raven.ScannerDiesel.Core.Xaml;
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Raven.ScannerDiesel.Core.Xaml.ValueConverters;
using Raven.ScannerDiesel.Core.Presenter.Configuracoes;

namespace Raven.ScannerDiesel.Core.ViewsXF.Configuracoes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IModuloScannerView))]
    public partial class ModuloScanner : XFViewBase, IModuloScannerView
    {
        public ModuloScanner()
        {
            // Builds the controls declared in XAML, so it must run before any code uses them.
            InitializeComponent();
        }

        /// <summary>
        /// Forwards to the page's own BindingContext, so a value set through IXFView drives the
        /// XAML bindings.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
