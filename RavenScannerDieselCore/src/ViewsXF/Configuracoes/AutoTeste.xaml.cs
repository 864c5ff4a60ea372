/*
 * Xamarin.Forms page, compiled from XAML and tagged for IAutoTesteView, with no logic beyond
 * loading its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Configuracoes {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute (global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [ViewMapping (typeof (IAutoTesteView))]
    public partial class AutoTeste : XFViewBase, IAutoTesteView, IXFView
    {
        /// <summary>
        /// Forwards the interface property to the page's own BindingContext, so a context set
        /// through IXFView is the one the XAML bindings read.
        /// </summary>
        object IXFView.BindingContext { get => this.BindingContext; set => this.BindingContext = value;}

        public AutoTeste ()
        {
            InitializeComponent ();
        }
    }
}
