/*
 * Page registered through ViewMapping as the view for ILeiturasAjusteView; it builds its compiled
 * XAML layout on construction and exposes its binding context through IXFView.
 */
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.Telas {
    [ViewMapping(typeof(ILeiturasAjusteView))]
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class LeiturasAjuste : XFViewBase, ILeiturasAjusteView {
        public LeiturasAjuste() {
            InitializeComponent();
        }

        /// <summary>
        /// Explicit IXFView member that forwards to the base class's BindingContext, so a value set
        /// through the interface reaches the page itself rather than separate storage.
        /// </summary>
        object IXFView.BindingContext {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
