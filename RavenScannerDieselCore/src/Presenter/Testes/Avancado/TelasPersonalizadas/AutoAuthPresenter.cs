/*
 * Unlocks a vehicle security gateway through an IFirewall chosen by FirewallHandler while the
 * scanner relays the messages. An "L_" command creates the firewall and stores the ECU identity
 * fields. For an AutoAuth firewall it then shows a credential screen, and for any other firewall
 * it starts the login at once. "C_" commands pass challenges to the firewall, and "LR_" and "CR_"
 * report how much certificate or challenge data the scanner has sent. Failures are shown in
 * dialogs, after which the credential screen returns for AutoAuth or the adjustment is cancelled.
 */
using System;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas;

#pragma warning disable 1591

namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas
{
    [ComandoAjuste(ComandoAutoAuth)]
    public class AutoAuthPresenter : TelaBasePresenter<IAutoAuthView>
    {
        const string ComandoAutoAuth = "[SGW]";

        string _Usuario;
        public string Usuario
        {
            get { return _Usuario; }
            set
            {
                this.ChangeProperty(ref _Usuario, value);
                ContinuarCommand?.RaiseCanExecuteChanged();
            }
        }

        string _Senha;
        public string Senha
        {
            get { return _Senha; }
            set
            {
                this.ChangeProperty(ref _Senha, value);
                ContinuarCommand?.RaiseCanExecuteChanged();
            }
        }

        bool _SalvarUsuarioSenha;
        public bool SalvarUsuarioSenha
        {
            get { return _SalvarUsuarioSenha; }
            set { this.ChangeProperty(ref _SalvarUsuarioSenha, value); }
        }

        public AutoAuthPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            // Continuar is enabled only when both fields hold non-blank text, and both setters
            // re-evaluate it.
            ContinuarCommand = new AsyncDelegateCommand(OnContinuar, () => !string.IsNullOrWhiteSpace(Usuario) && !string.IsNullOrWhiteSpace(Senha));
        }

        private async Task OnContinuar()
        {
            await this.Aplicativo.GetPresenter<MessagePresenter>().ShowAguarde();
            var sett = this.Aplicativo.GetService<SettingsService>();
            // Credentials are stored only when the user opts in. Otherwise the previously stored
            // ones stay as they are; the login uses the typed ones either way.
            if (SalvarUsuarioSenha)
            {
                sett.AutoAuth_Senha = Senha;
                sett.AutoAuth_Usuario = Usuario;
            }
            // The cast holds because this view is only shown when isAutoAuth is true, both after
            // "L_" and after an error.
            var autoAuth = (Services.Bluetooth.AutoAuth)firewall;
            autoAuth.Usuario = Usuario;
            autoAuth.Senha = Senha;
            await DesbloquearFirewall();
        }

        /// <summary>
        /// The staging setting is used only in debug mode and is read again before each login.
        /// </summary>
        private async Task DesbloquearFirewall()
        {
            if (Aplicativo.DebugMode)
            {
                firewall.UsarAmbienteTestes = Aplicativo.Instance.GetService<SettingsService>().AutoAuth_UsarStaging;
            }
            else
            {
                firewall.UsarAmbienteTestes = false;
            }

            // The ECU fields are the ones stored by the last "L_" command, with ecuPKIUUID already
            // in base64.
            var result = await firewall.Login(ecuPKIUUID, ecuSN, vin, ecuCANID, sgwSN, ecuPolicyType);
            if (result == FirewallResult.Ok)
            {
                await this.Aplicativo.GetPresenter<MessagePresenter>().ShowAguarde();
            }
            else
            {
                await InformaErro(result);
            }
        }

        /// <summary>
        /// A login error gets its own message. Other failures get a generic message, plus the raw
        /// LastError text in debug mode or an error report otherwise. Then AutoAuth returns to the
        /// credential screen for another try, while other firewalls cancel the adjustment.
        /// </summary>
        private async Task InformaErro(FirewallResult result)
        {
            var Strings = this.Aplicativo.GetService<IStringsService>();
            if (result == FirewallResult.ErroLogin)
            {
                await this.Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(Strings.GetString("ajusteSGW_erroLogin"));
            }
            else
            {
                await this.Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(Strings.GetString("ajusteSGW_erroDesbloqueio"));
                if (Aplicativo.DebugMode && firewall.LastError != null)
                {
                    await this.Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(firewall.LastError);

                }
                else
                {
                    Aplicativo.NotificarErro(null, firewall.LastError);

                }
            }
            if (isAutoAuth)
            {
                await ShowView();
            }
            else
            {
                this.Aplicativo.GetPresenter<EfetuarAjustePresenter>().CancelarAjuste();
            }
        }

        /// <summary>
        /// Only a Cancelar result is reported; any other result leaves the exchange to go on.
        /// </summary>
        private async Task ProcessaChallenge(string Challenge)
        {
            var result = await firewall.ProcessaChallenge(Challenge);
            if (result == FirewallResult.Cancelar)
            {
                await InformaErro(result);
            }
        }

        /// <summary>
        /// Converte uma string no formato hexa/base 16 para base 64
        /// </summary>
        /// <param name="Val">Valor no formato string no formato hexa/base 16</param>
        /// <returns>Valor no formato string base64</returns>
        private string ConvertToBase64(string Val)
        {
            // Each pair of hex digits becomes one byte, so "0AFF" gives bytes 0x0A and 0xFF and
            // the result "Cv8=". With an odd length the last digit is dropped.
            var bytes = new byte[Val.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(Val.Substring(i * 2, 2), 16);
            }
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Set by the "L_" command; the "C_", "LR_" and "CR_" commands use firewall, so "L_" must
        /// arrive first.
        /// </summary>
        string ecuPKIUUID, ecuSN, vin, ecuCANID, sgwSN, ecuPolicyType;
        IFirewall firewall;
        bool isAutoAuth;
        public override void ProcessarComando(string Comando, string Argumentos)
        {
            // An "L_" command has at least seven '_' fields: the hex PKI UUID, then the serials,
            // VIN, CAN ID and policy type, which are kept as text.
            if (Argumentos.StartsWith("L_"))
            {
                firewall = FirewallHandler.CreateFirewall();
                isAutoAuth = firewall is Services.Bluetooth.AutoAuth;
                var sett = Aplicativo.GetService<SettingsService>();
                if (Aplicativo.DebugMode)
                {
                    firewall.UsarAmbienteTestes = sett.AutoAuth_UsarStaging;
                }
                else
                {
                    firewall.UsarAmbienteTestes = false;
                }

                var args = Argumentos.Split('_');
                ecuPKIUUID = ConvertToBase64(args[1]);
                ecuSN = args[2];
                vin = args[3];
                ecuCANID = args[4];
                sgwSN = args[5];
                ecuPolicyType = args[6];

                // The saved credentials prefill the form, and saving starts unchecked on every new
                // login.
                Usuario = sett.AutoAuth_Usuario;
                Senha = sett.AutoAuth_Senha;
                SalvarUsuarioSenha = false;

                if (isAutoAuth)
                {
                    ShowView();
                }
                else
                {
                    // Firewalls other than AutoAuth get no credential screen, and the login starts
                    // right away.
                    DesbloquearFirewall();
                }
            }
            else if (Argumentos.StartsWith("C_"))
            {
                var args = Argumentos.Split('_');
                var challenge = ConvertToBase64(args[1]);
                ProcessaChallenge(challenge);
            }
            else if (Argumentos.StartsWith("LR_"))
            {
                var args = Argumentos.Split('_');
                // Both counts are hex and are passed to the firewall unchanged, for example
                // "LR_10_0C" gives a total of 16 and 12 sent.
                var total = Convert.ToInt32(args[1], 16);
                var enviadosOk = Convert.ToInt32(args[2], 16);
                firewall.EnviarDadosCert(total, enviadosOk);
            }
            else if (Argumentos.StartsWith("CR_"))
            {
                var args = Argumentos.Split('_');
                var total = Convert.ToInt32(args[1], 16);
                var enviadosOk = Convert.ToInt32(args[2], 16);
                firewall.EnviarDadosChallenge(total, enviadosOk);
            }
        }
    }
}
