/*
 * View whose layout is built from compiled XAML, with its binding context also reachable through
 * the IXFView interface.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.Telas {
    using System;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IGraficoBarrasView))]
    public partial class GraficoBarras : global::Raven.ScannerDiesel.Core.ViewsXF.XFViewBase, global::Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.Telas.IGraficoBarrasView, IXFView {
        public GraficoBarras() {
            // Builds the controls declared in the XAML, so it must run before any code touches
            // them.
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Explicit implementation that forwards to the base property, so a value assigned through
        /// IXFView becomes this view's own binding context.
        /// </summary>
        global::System.Object IXFView.BindingContext {
            get {
                return base.BindingContext;
            }
            set {
                base.BindingContext = value;
            }
        }
    }
}
