/*
 * Xamarin.Forms page that serves as the IEfetuarAjusteView, handing its XAML grid and button row
 * to the sub-view host base.
 */
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IEfetuarAjusteView))]
    public partial class EfetuarAjuste : XFSubViewHostBase, IEfetuarAjusteView
    {
        public EfetuarAjuste() : base(true)
        {
            // Assigns grdConteudo and stkButtons; until it runs, the overrides below return null.
            InitializeComponent();
        }


        protected override Grid ContentGrid => grdConteudo;

        protected override StackLayout ButtonsStackLayout => stkButtons;

        /// <summary>
        /// Forwards to the Forms BindingContext, so the interface and XAML bindings share one
        /// context.
        /// </summary>
        object IXFView.BindingContext
        {
            get => base.BindingContext;
            set => base.BindingContext = value;
        }
    }
}
