/*
 * Shows a read-only dialog with a saved oscilloscope reference's author profile and vehicle
 * details. ShowAsync copies the values from a Referencia into bindable properties and then opens
 * the view. CancelarCommand closes it. Each property setter goes through ChangeProperty so the
 * bound view can refresh.
 */
namespace Raven.ScannerDiesel.Core.Presenter.Osciloscopio {
    using System.Threading.Tasks;

    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;

    using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio;
    using Raven.ScannerDiesel.Core.Services;
    using Raven.ScannerDiesel.Core.Model.Osciloscopio;

    public class OscDialogoReferenciaAutorPresenter : BaseXFDialogPresenter<IOscDialogoReferenciaAutorView> {

        #region Propriedades

        /// <summary>
        /// The four PerfilOnline* properties come from the reference's online profile. Nome,
        /// Empresa and Site below are not assigned anywhere in this presenter.
        /// </summary>
        string _PerfilOnlineNome;
        public string PerfilOnlineNome { get => _PerfilOnlineNome; set => ChangeProperty(ref _PerfilOnlineNome, value); }

        string _PerfilOnlineEmpresa;
        public string PerfilOnlineEmpresa { get => _PerfilOnlineEmpresa; set => ChangeProperty(ref _PerfilOnlineEmpresa, value); }

        string _PerfilOnlineSite;
        public string PerfilOnlineSite { get => _PerfilOnlineSite; set => ChangeProperty(ref _PerfilOnlineSite, value); }

        byte[] _PerfilOnlineFoto;
        public byte[] PerfilOnlineFoto { get => _PerfilOnlineFoto; set => ChangeProperty(ref _PerfilOnlineFoto, value); }

        string _Nome;
        public string Nome { get => _Nome; set => ChangeProperty(ref _Nome, value); }

        string _Empresa;
        public string Empresa { get => _Empresa; set => ChangeProperty(ref _Empresa, value); }

        string _Site;
        public string Site { get => _Site; set => ChangeProperty(ref _Site, value); }

        string _Marca;
        public string Marca { get => _Marca; set => ChangeProperty(ref _Marca, value); }

        string _Modelo;
        public string Modelo { get => _Modelo; set => ChangeProperty(ref _Modelo, value); }

        string _Ano;
        public string Ano { get => _Ano; set => ChangeProperty(ref _Ano, value); }

        string _Descricao;
        public string Descricao { get => _Descricao; set => ChangeProperty(ref _Descricao, value); }

        string _Sensor;
        public string Sensor { get => _Sensor; set => ChangeProperty(ref _Sensor, value); }

        string _Outros;
        public string Outros { get => _Outros; set => ChangeProperty(ref _Outros, value); }

        AsyncDelegateCommand _CancelarCommand;
        public AsyncDelegateCommand CancelarCommand { get => _CancelarCommand; set => ChangeProperty(ref _CancelarCommand, value); }

        #endregion

        /// <summary>
        /// CancelarCommand is the presenter's only command, so it is created once here.
        /// </summary>
        public OscDialogoReferenciaAutorPresenter(Aplicativo Aplicativo) : base(Aplicativo) {
            CancelarCommand = new AsyncDelegateCommand(OnCancelar);
        }

        public Task ShowAsync(Referencia referencia) {

            // The profile block is skipped when the reference has no online profile. In that case
            // the PerfilOnline* properties keep whatever values they already had, including values
            // from an earlier ShowAsync on the same instance.
            if (referencia.PerfilOnline != null) {
                PerfilOnlineNome = referencia.PerfilOnline.Nome;
                PerfilOnlineEmpresa = referencia.PerfilOnline.Empresa;
                PerfilOnlineSite = referencia.PerfilOnline.Site;
                PerfilOnlineFoto = referencia.PerfilOnline.Foto;
            }

            // These six text fields are copied on every call, whether or not a profile exists.
            Marca = referencia.Marca;
            Modelo = referencia.Modelo;
            Ano = referencia.Ano;
            Descricao = referencia.Descricao;
            Sensor = referencia.Sensor;
            Outros = referencia.Outros;

            // The returned task comes from ShowView, so awaiting ShowAsync waits on whatever that
            // task represents.
            return base.ShowView(true);
        }

        /// <summary>
        /// Closes the view and completes at once. The task from CloseView is neither returned nor
        /// awaited.
        /// </summary>
        Task OnCancelar() {
            CloseView();

            return Task.CompletedTask;
        }
    }
}
