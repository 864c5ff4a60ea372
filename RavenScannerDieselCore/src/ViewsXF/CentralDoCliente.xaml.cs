/*
 * Builds the page from XAML, gives its habilitação and fatura lists their item templates, and
 * forwards IXFView.BindingContext to the page's own BindingContext.
 */
using Raven.ScannerDiesel.Core.Presenter;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    public partial class CentralDoCliente : XFViewBase, ICentralDoClienteView
    {
        public CentralDoCliente()
        {
            // This must run before the template assignments below, because it creates
            // listaHabilitacoes and listaFaturas.
            InitializeComponent();
            BindableLayout.SetItemTemplate(listaHabilitacoes, new DataTemplate(new HabilitacaoTemplateLoader().LoadDataTemplate));
            BindableLayout.SetItemTemplate(listaFaturas, new DataTemplate(new FaturaTemplateLoader { root = this, parentValues = new object[] { this } }.LoadDataTemplate));
        }

        /// <summary>
        /// Routes the interface's BindingContext to the page's own bindable BindingContext.
        /// </summary>
        object IXFView.BindingContext { get => base.BindingContext; set => base.BindingContext = value; }
    }
}
