/*
 * Page whose controls come from compiled XAML, with its binding context reachable through the
 * IXFView interface.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Configuracoes
{

	[XamlCompilation(XamlCompilationOptions.Compile)]
	[ViewMapping(typeof(IDadosOficinaView))]
	public partial class DadosOficina : XFViewBase, IDadosOficinaView
	{
		public DadosOficina()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Forwards to the base class BindingContext, so a value set through IXFView reaches this
		/// page's XAML bindings.
		/// </summary>
		object IXFView.BindingContext
		{
			get => base.BindingContext;
			set => base.BindingContext = value;
		}
	}
}
