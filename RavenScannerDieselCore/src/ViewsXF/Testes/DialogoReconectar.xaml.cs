/*
 * Xamarin.Forms dialog registered as the IDialogoReconectarView implementation; it loads its
 * compiled XAML and exposes the page binding context through IXFView.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Raven.ScannerDiesel.Core.Presenter.Testes;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IDialogoReconectarView))]
    public partial class DialogoReconectar : XFDialogBase, IDialogoReconectarView
    {
        public DialogoReconectar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Code holding this view as IXFView reads and sets the same context that the XAML bindings
        /// use.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
