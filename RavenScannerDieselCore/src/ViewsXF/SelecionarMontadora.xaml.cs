/*
 * Xamarin.Forms view that builds its compiled XAML layout and lets IXFView callers read or set the
 * inherited binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
	[ViewMapping (typeof (ISelecionarMontadoraView))]
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class SelecionarMontadora: XFViewBase, ISelecionarMontadoraView, IXFView
	{
	    
		public SelecionarMontadora ()
		{
			InitializeComponent ();
		}

		/// <summary>
		/// Explicit interface member that forwards both get and set to the base BindingContext.
		/// </summary>
		object IXFView.BindingContext
		{
			get { return base.BindingContext; }
			set { base.BindingContext = value; }
		}
	}
}
