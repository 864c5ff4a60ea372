/*
 * Shows a dialog whose nine labels display author profile and vehicle reference data taken from
 * the presenter set as binding context. The interface's BindingContext forwards to the
 * Xamarin.Forms one, and AplicarBindings attaches name-based bindings that resolve against it,
 * plus an optional cancel command.
 */
using Raven.ScannerDiesel.Core.Presenter.Osciloscopio;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    [ViewMapping(typeof(IOscDialogoReferenciaAutorView))]
    public partial class OscDialogoReferenciaAutor : XFDialogBase, IOscDialogoReferenciaAutorView
    {
        /// <summary>
        /// Each label must be assigned before AplicarBindings runs, since it calls SetBinding on
        /// all nine without null checks.
        /// </summary>
        private Label txtNome, txtEmpresa, txtSite, txtMarca, txtModelo, txtAno, txtDescricao, txtSensor, txtOutros;

        public OscDialogoReferenciaAutor()
        {
            InitializeComponent();
        }

        object IXFView.BindingContext
        {
            get
            {
                return this.BindingContext;
            }
            set
            {
                this.BindingContext = value;
            }
        }

        private void AplicarBindings(Button btnCancelar)
        {
            // Paths are resolved against whatever BindingContext is current, so binding before the
            // presenter is set still updates once it is.
            txtNome.SetBinding(Label.TextProperty, nameof(OscDialogoReferenciaAutorPresenter.PerfilOnlineNome));
            txtEmpresa.SetBinding(Label.TextProperty, nameof(OscDialogoReferenciaAutorPresenter.PerfilOnlineEmpresa));
            txtSite.SetBinding(Label.TextProperty, nameof(OscDialogoReferenciaAutorPresenter.PerfilOnlineSite));
            txtMarca.SetBinding(Label.TextProperty, nameof(OscDialogoReferenciaAutorPresenter.Marca));
            txtModelo.SetBinding(Label.TextProperty, nameof(OscDialogoReferenciaAutorPresenter.Modelo));
            txtAno.SetBinding(Label.TextProperty, nameof(OscDialogoReferenciaAutorPresenter.Ano));
            txtDescricao.SetBinding(Label.TextProperty, nameof(OscDialogoReferenciaAutorPresenter.Descricao));
            txtSensor.SetBinding(Label.TextProperty, nameof(OscDialogoReferenciaAutorPresenter.Sensor));
            txtOutros.SetBinding(Label.TextProperty, nameof(OscDialogoReferenciaAutorPresenter.Outros));

            // A null button is skipped, leaving the dialog with no bound cancel command.
            if (btnCancelar != null)
            {
                btnCancelar.SetBinding(Button.CommandProperty, nameof(OscDialogoReferenciaAutorPresenter.CancelarCommand));
            }
        }
    }
}
