/*
 * Provides the Xamarin.Forms view that the ViewMapping attribute ties to IBarraAguardeView, with
 * its layout compiled from XAML and its binding context reachable through IXFView.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.Telas
{
    using System.Runtime.CompilerServices;
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;
    using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas;
    using Raven.ScannerDiesel.Core.Xaml;
    using Raven.ScannerDiesel.Core.Xaml.Controls;
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IBarraAguardeView))]
    public partial class BarraAguarde : XFViewBase, IBarraAguardeView, IXFView
    {
        
        public BarraAguarde()
        {
            // Builds the XAML-declared controls, so it must run before any of them are used.
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Code holding only IXFView reads and writes the same BindingContext that the XAML
        /// bindings use.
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
