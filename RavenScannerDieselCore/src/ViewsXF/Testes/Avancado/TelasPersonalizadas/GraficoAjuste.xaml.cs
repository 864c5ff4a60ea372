/*
 * Xamarin.Forms page with build-time compiled XAML, tied by ViewMapping to IGraficoAjusteView,
 * whose only own logic exposes its binding context through IXFView.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas
{
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas;
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[ViewMapping(typeof(IGraficoAjusteView))]
	public partial class GraficoAjuste : XFViewBase, IGraficoAjusteView, IXFView
	{
		public GraficoAjuste()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Explicit implementation forwards both get and set to the base BindingContext, so code
		/// holding only IXFView shares one context with the page.
		/// </summary>
		object IXFView.BindingContext
		{
			get
			{
				return base.BindingContext;
			}
			set
			{
				base.BindingContext = value;
			}
		}
	}
}
