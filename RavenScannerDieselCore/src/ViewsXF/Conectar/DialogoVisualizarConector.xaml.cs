/*
 * Dialog page whose XAML is compiled at build time, registered through ViewMapping as the view for
 * IDialogoVisualizarConectorView.
 */
using Raven.ScannerDiesel.Core.Presenter.Conectar;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Conectar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IDialogoVisualizarConectorView))]
    public partial class DialogoVisualizarConector : XFDialogBase, IDialogoVisualizarConectorView
    {
        public DialogoVisualizarConector()
        {
            // Loads the compiled XAML; named controls are unset until this runs.
            InitializeComponent();
        }

        /// <summary>
        /// Forwards IXFView.BindingContext to the page's own BindingContext, so a value set through
        /// the view interface drives the XAML bindings.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
