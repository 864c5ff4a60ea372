/*
 * Code-behind for a compiled XAML Xamarin.Forms dialog, mapped through ViewMapping to
 * IDialogoLicencaView.
 */
using Raven.ScannerDiesel.Core.ViewsXF;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    [ViewMapping( typeof( IDialogoLicencaView ) )]
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class DialogoLicenca : XFDialogBase, IDialogoLicencaView
    {
        public DialogoLicenca()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Explicit IXFView member that forwards to the Xamarin.Forms BindingContext, so a context
        /// set through the interface reaches the page's XAML bindings.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
