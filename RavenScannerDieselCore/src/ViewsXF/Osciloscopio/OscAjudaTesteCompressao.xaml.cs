/*
 * Xamarin.Forms view mapped to IOscAjudaTesteCompressaoView that loads its compiled XAML and
 * exposes its binding context through IXFView.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IOscAjudaTesteCompressaoView))]
    public partial class OscAjudaTesteCompressao : XFViewBase, IOscAjudaTesteCompressaoView {

        public OscAjudaTesteCompressao()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards to the Xamarin.Forms BindingContext, so a value set through IXFView binds this
        /// page's XAML.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
