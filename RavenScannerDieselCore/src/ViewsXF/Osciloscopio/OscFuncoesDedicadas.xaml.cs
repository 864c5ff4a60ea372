/*
 * Compiled-XAML Xamarin.Forms view mapped to the IOscFuncoesDedicadasView interface; it loads its
 * markup and passes the interface's binding context straight to Xamarin's own.
 */
using Raven.ScannerDiesel.Core.Xaml;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[ViewMapping(typeof(IOscFuncoesDedicadasView))]
	public partial class OscFuncoesDedicadas : XFViewBase, IOscFuncoesDedicadasView
	{
		public OscFuncoesDedicadas()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Forwarding to base.BindingContext means a context set through the interface reaches the
		/// page's XAML bindings.
		/// </summary>
		object IXFView.BindingContext
		{
			get { return base.BindingContext; }
			set { base.BindingContext = value; }
		}
	}
}
