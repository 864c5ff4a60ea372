/*
 * A Xamarin.Forms view that loads its compiled XAML, redraws its two charts on request and shares
 * its binding context through IXFView.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio {
    
    
    /// <summary>
    /// OscTesteCompressao
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IOscTesteCompressaoView))]
    public partial class OscTesteCompressao : XFViewBase, IOscTesteCompressaoView, IXFView {
        
        public OscTesteCompressao() {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Refreshes graficoBarras, then graficoMotor; both come from InitializeComponent.
        /// </summary>
        public void AtualizarGrafico() {

            this.graficoBarras.AtualizarGrafico();
            this.graficoMotor.AtualizarGrafico();
        }

        /// <summary>
        /// Forwards to base.BindingContext, so both access paths share one value.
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
