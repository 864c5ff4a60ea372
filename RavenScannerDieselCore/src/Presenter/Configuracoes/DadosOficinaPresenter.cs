/*
 * Edits the workshop details kept in SettingsService through a form of five bindable text
 * properties. Each time the view appears, the stored values are copied into the properties. The
 * save command copies them back and returns to the configuration menu. The cancel command compares
 * the properties with the stored values and asks for confirmation only when something differs, so
 * settings change only by saving.
 */
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Configuracoes;

namespace Raven.ScannerDiesel.Core.Presenter.Configuracoes
{
    public class DadosOficinaPresenter : BaseXFPresenter<IDadosOficinaView>
    {
        private AsyncDelegateCommand _SalvarCommand;
        private AsyncDelegateCommand _CancelarCommand;

        /// <summary>
        /// Working copies of the five workshop values; they drift from SettingsService while the
        /// user types and are compared field by field in OnCancelar.
        /// </summary>
        private string _NomeOficina;
        private string _Endereco;
        private string _Cidade;
        private string _Estado;
        private string _Telefone;

        public AsyncDelegateCommand SalvarCommand
        {
            get { return _SalvarCommand; }
            set { this.ChangeProperty<AsyncDelegateCommand>(ref _SalvarCommand, value, nameof(SalvarCommand)); }
        }

        public AsyncDelegateCommand CancelarCommand
        {
            get { return _CancelarCommand; }
            set { this.ChangeProperty<AsyncDelegateCommand>(ref _CancelarCommand, value, nameof(CancelarCommand)); }
        }

        public string NomeOficina
        {
            get { return _NomeOficina; }
            set { this.ChangeProperty<string>(ref _NomeOficina, value, nameof(NomeOficina)); }
        }

        public string Endereco
        {
            get { return _Endereco; }
            set { this.ChangeProperty<string>(ref _Endereco, value, nameof(Endereco)); }
        }

        public string Cidade
        {
            get { return _Cidade; }
            set { this.ChangeProperty<string>(ref _Cidade, value, nameof(Cidade)); }
        }

        public string Estado
        {
            get { return _Estado; }
            set { this.ChangeProperty<string>(ref _Estado, value, nameof(Estado)); }
        }

        public string Telefone
        {
            get { return _Telefone; }
            set { this.ChangeProperty<string>(ref _Telefone, value, nameof(Telefone)); }
        }

        /// <summary>
        /// The Appearing subscription is what fills the form from settings; without it the fields
        /// would keep null or whatever they last held.
        /// </summary>
        public DadosOficinaPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            this.SalvarCommand = new AsyncDelegateCommand(OnSalvar);
            this.CancelarCommand = new AsyncDelegateCommand(OnCancelar);
            
            this.View.Appearing += View_Appearing;
        }

        public Task Show()
        {
            return this.ShowView();
        }

        /// <summary>
        /// Reloads from settings on every appearance, so edits left behind by an earlier cancel are
        /// thrown away before they can show again.
        /// </summary>
        private void View_Appearing(object sender, System.EventArgs e)
        {
            var settings = this.Aplicativo.GetService<SettingsService>();

            this.NomeOficina = settings.NomeOficina;
            this.Endereco = settings.EnderecoOficina;
            this.Cidade = settings.CidadeOficina;
            this.Estado = settings.EstadoOficina;
            this.Telefone = settings.TelefoneOficina;
        }

        /// <summary>
        /// Writes all five values back with no checks and then goes to the menu; a null or empty
        /// field is stored as it is.
        /// </summary>
        private Task OnSalvar()
        {
            var settings = this.Aplicativo.GetService<SettingsService>();

            settings.NomeOficina = this.NomeOficina;
            settings.EnderecoOficina = this.Endereco;
            settings.CidadeOficina = this.Cidade;
            settings.EstadoOficina = this.Estado;
            settings.TelefoneOficina = this.Telefone;

            return this.Aplicativo.GetPresenter<MenuConfiguracoesPresenter>().Show();
        }

        private async Task OnCancelar()
        {
            var settings = this.Aplicativo.GetService<SettingsService>();
            // C# string inequality compares by value, so null and an empty string count as
            // different. Example: stored NomeOficina "Oficina A" and field edited to "Oficina B"
            // opens the dialog; with no difference the user goes straight back to the menu.
            if (settings.NomeOficina != this.NomeOficina ||
                settings.EnderecoOficina != this.Endereco ||
                settings.CidadeOficina != this.Cidade ||
                settings.EstadoOficina != this.Estado ||
                settings.TelefoneOficina != this.Telefone)
            {
                var strings = this.Aplicativo.GetService<IStringsService>();

                var resposta = await this.Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(strings.GetString("dadosOficina_confirmarCancelar"));
                // Only the Nao answer keeps the user on this page with the edits intact; any other
                // answer falls through to the menu without saving.
                if (resposta == RespostaDialogoConfirmacao.Nao)
                    return;
            }

            await this.Aplicativo.GetPresenter<MenuConfiguracoesPresenter>().Show();
        }
    }
}
