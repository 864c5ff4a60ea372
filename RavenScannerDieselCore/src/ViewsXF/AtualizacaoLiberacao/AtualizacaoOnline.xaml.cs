/*
 * A compiled-XAML Xamarin.Forms page registered through ViewMapping as the IAtualizacaoOnlineView,
 * whose IXFView binding context forwards to the page's own Xamarin.Forms binding context.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.AtualizacaoLiberacao {
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [Raven.ScannerDiesel.Core.ViewMapping(typeof(Raven.ScannerDiesel.Core.ViewsXF.AtualizacaoLiberacao.IAtualizacaoOnlineView))]
    public partial class AtualizacaoOnline : Raven.ScannerDiesel.Core.ViewsXF.XFViewBase, Raven.ScannerDiesel.Core.ViewsXF.AtualizacaoLiberacao.IAtualizacaoOnlineView, IXFView {
        public AtualizacaoOnline() {
            // Builds the page's XAML-declared elements, so none of them exist before this call.
            this.InitializeComponent();
        }

        /// <summary>
        /// Reads and writes go straight to the base property, so a context set through IXFView
        /// reaches the page's XAML bindings.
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
