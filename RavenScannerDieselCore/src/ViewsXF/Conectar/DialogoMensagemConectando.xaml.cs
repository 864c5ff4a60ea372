/*
 * Compiled XAML dialog page, mapped via ViewMapping to IDialogoMensagemConectandoView, whose
 * binding context is set through the view interface.
 */
using Raven.ScannerDiesel.Core.Presenter.Conectar;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Conectar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IDialogoMensagemConectandoView))]
    public partial class DialogoMensagemConectando : XFDialogBase, IDialogoMensagemConectandoView
    {
        public DialogoMensagemConectando()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards to the page's own Xamarin.Forms BindingContext, so data assigned through
        /// IXFView reaches the XAML bindings.
        /// </summary>
        object IXFView.BindingContext
        {
            get => base.BindingContext;
            set => base.BindingContext = value;
        }
    }
}
