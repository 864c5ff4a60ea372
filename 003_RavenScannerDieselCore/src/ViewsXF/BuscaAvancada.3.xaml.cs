using Raven.ScannerDiesel.Core.Xaml.Controls;
using Raven.ScannerDiesel.Dados;
using Raven.ScannerDiesel.Core.Presenter;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    public partial class BuscaAvancada : XFViewBase, IBuscaAvancadaView, IXFView, IView
    {
        /// <summary>
        /// Forwards to the page's own BindingContext, so the interface and the page share one
        /// value.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }

        /// <summary>
        /// LoadFromXaml must run before FindByName, which looks up names in the loaded tree.
        /// </summary>
        private void InitializeComponent()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this,typeof(global::Raven.ScannerDiesel.Core.ViewsXF.BuscaAvancada));
            root = this.FindByName<global::Raven.ScannerDiesel.Core.ViewsXF.XFViewBase>("root");
            tabTodos = this.FindByName<global::Raven.ScannerDiesel.Core.Xaml.Controls.Tab>("tabTodos");
            tabOtto = this.FindByName<global::Raven.ScannerDiesel.Core.Xaml.Controls.Tab>("tabOtto");
            tabDieselLeve = this.FindByName<global::Raven.ScannerDiesel.Core.Xaml.Controls.Tab>("tabDieselLeve");
            tabDieselPesado = this.FindByName<global::Raven.ScannerDiesel.Core.Xaml.Controls.Tab>("tabDieselPesado");
            lstMontadoras = this.FindByName<global::Raven.ScannerDiesel.Core.Xaml.Controls.ListViewEx>("lstMontadoras");
            lstModelos = this.FindByName<global::Raven.ScannerDiesel.Core.Xaml.Controls.ListViewEx>("lstModelos");
            lstAnos = this.FindByName<global::Raven.ScannerDiesel.Core.Xaml.Controls.ListViewEx>("lstAnos");
            lstTipos = this.FindByName<global::Raven.ScannerDiesel.Core.Xaml.Controls.ListViewEx>("lstTipos");
        }
    }
}
