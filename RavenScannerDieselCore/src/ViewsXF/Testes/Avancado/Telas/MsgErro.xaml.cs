/*
 * A Xamarin.Forms page with compiled XAML, mapped by ViewMapping to IMsgErroView; its constructor
 * loads the markup, and IXFView reaches the page's binding context.
 */
#pragma warning disable IDE1006 // Naming Styles

using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.Telas
{
    [ViewMapping(typeof(IMsgErroView))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MsgErro : XFViewBase, IMsgErroView
    {
        public MsgErro() {
            InitializeComponent();
        }

        /// <summary>
        /// An explicit implementation forwards to the base property, so code that holds IXFView
        /// reads and sets the same context the XAML bindings use.
        /// </summary>
        object IXFView.BindingContext {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
