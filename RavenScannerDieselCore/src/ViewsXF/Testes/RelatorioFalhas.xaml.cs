/*
 * Code-behind for a compiled Xamarin.Forms page registered for IRelatorioFalhasView, which loads
 * its XAML on construction and exposes its binding context through IXFView.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.Testes {
    using global::Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(global::Raven.ScannerDiesel.Core.ViewsXF.Testes.IRelatorioFalhasView))]
    public partial class RelatorioFalhas : global::Raven.ScannerDiesel.Core.ViewsXF.XFViewBase, global::Raven.ScannerDiesel.Core.ViewsXF.Testes.IRelatorioFalhasView {
        
        public RelatorioFalhas() {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Explicit interface implementation that reads and writes the base class BindingContext
        /// directly, so callers holding only IXFView bind the same context as the page.
        /// </summary>
        object IXFView.BindingContext {
            get {
                return base.BindingContext;
            }
            set {
                base.BindingContext = value;
            }
        }
    }
}
