/*
 * Compiled-XAML dialog registered as the IOscDialogoAutoSetView implementation, holding no logic
 * beyond loading its XAML and exposing its binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IOscDialogoAutoSetView))]
    public partial class OscDialogoAutoSet : XFDialogBase, IOscDialogoAutoSetView
    {

        public OscDialogoAutoSet()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards to the Xamarin.Forms BindingContext, so a view model set through IXFView
        /// reaches the XAML bindings.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
