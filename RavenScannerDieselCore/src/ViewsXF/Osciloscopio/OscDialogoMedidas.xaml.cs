/*
 * Dialog view registered through ViewMapping for IOscDialogoMedidasView, with XAML compiled at
 * build time and its binding context exposed through IXFView.
 */
using Raven.ScannerDiesel.Core.Xaml;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Raven.ScannerDiesel.Core.Xaml.Controls;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IOscDialogoMedidasView))]
    public partial class OscDialogoMedidas : XFDialogBase, IOscDialogoMedidasView
    {
        public OscDialogoMedidas()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards to the Xamarin.Forms BindingContext, so a view model set through IXFView
        /// reaches the XAML bindings.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return BindingContext; }
            set { BindingContext = value; }
        }
    }
}
