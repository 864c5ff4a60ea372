/*
 * Code-behind for a Xamarin.Forms page tied to ISelecionarNomeModeloView by attribute, with XAML
 * compiled at build time.
 */
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Xaml;
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Raven.ScannerDiesel.Dados;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    [ViewMapping(typeof(ISelecionarNomeModeloView))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelecionarNomeModelo : XFViewBase, ISelecionarNomeModeloView
    {
        public SelecionarNomeModelo()
        {
            // Builds the controls declared in the XAML; they are not available until this has run.
            InitializeComponent();
        }

        /// <summary>
        /// Callers using IXFView get and set the page's own Xamarin.Forms BindingContext.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
