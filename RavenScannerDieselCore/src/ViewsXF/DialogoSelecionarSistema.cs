/*
 * Dialog view built from compiled XAML and mapped to IDialogoSelecionarSistemaView, with IXFView
 * access to its binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IDialogoSelecionarSistemaView))]
    public partial class DialogoSelecionarSistema : XFDialogBase, IDialogoSelecionarSistemaView
    {
        public DialogoSelecionarSistema()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards to the Forms BindingContext, so a context set through IXFView is the one the
        /// XAML bindings read.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
