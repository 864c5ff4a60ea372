/*
 * XAML-compiled Xamarin.Forms page that implements IIniciarAjusteView.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[ViewMapping(typeof(IIniciarAjusteView))]
	public partial class IniciarAjuste : XFViewBase, IIniciarAjusteView
	{
		public IniciarAjuste()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Explicit IXFView implementation forwards to the base class's BindingContext, so a value
        /// set through the interface binds this page.
        /// </summary>
        object IXFView.BindingContext { get => base.BindingContext; set => base.BindingContext = value; }
	}
}
