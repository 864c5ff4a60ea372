/*
 * Dialog view that builds its compiled XAML on construction and exposes the Xamarin.Forms binding
 * context through the IXFView interface.
 */
using Raven.ScannerDiesel.Core.Xaml.Controls;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IDialogoFreezeFrameView))]
    public partial class DialogoFreezeFrame : XFDialogBase, IDialogoFreezeFrameView
    {
        public DialogoFreezeFrame()
        {
            InitializeComponent();

        }

		/// <summary>
		/// Forwards to the inherited BindingContext, so callers holding the view as IXFView share
		/// the context the XAML bindings read.
		/// </summary>
		object Raven.ScannerDiesel.Core.IXFView.BindingContext {
			get { return this.BindingContext;}
			set { this.BindingContext = value;}
		}
	}
}
