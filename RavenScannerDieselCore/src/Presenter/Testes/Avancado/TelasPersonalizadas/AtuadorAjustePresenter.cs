/*
 * Drives an actuator test screen from commands the scanner sends with the "[Atuador]" prefix. An
 * "Ini_" command resets the readings, sets the description, the cancel mode and the current test
 * status, then shows the view. "Lt_" commands add or update live readings, and "OK" confirms an
 * activation toggle. The user's Ativar, Continuar and Cancelar actions go back to the scanner as
 * "[Atuador]_..." commands, except that cancel in the adjustment mode is sent through the
 * Bluetooth protocol. Ativar stays disabled from the moment it is pressed until the scanner
 * answers "OK".
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas;
#pragma warning disable 1591

namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas
{
    [ComandoAjuste(ComandoAtuadorAjuste)]
    public class AtuadorAjustePresenter : TelaBasePresenter<IAtuadorAjusteView>
    {
        const string ComandoAtuadorAjuste = "[Atuador]";

        /// <summary>
        /// A new source is created on each cancel attempt and is cancelled only on the Bluetooth
        /// cancel path.
        /// </summary>
        private CancellationTokenSource ajusteCancellationTokenSource;

        private string _Texto;
        public string Texto
        {
            get { return _Texto; }
            set { this.ChangeProperty(ref _Texto, value); }
        }
        private bool _StatusTeste;
        public bool StatusTeste
        {
            get { return _StatusTeste; }
            set
            {
                this.ChangeProperty(ref _StatusTeste, value);
            }
        }

        private bool _ShowLabelLeituras;

        public bool ShowLabelLeituras
        {
            get { return _ShowLabelLeituras; }
            set
            {
                this.ChangeProperty(ref _ShowLabelLeituras, value);
            }
        }
        /// <summary>
        /// Holds the raw number from the "Ini_" command and is compared with HabilitaCancelarEnum
        /// values. The setter asks CancelarCommand to re-evaluate so the button follows the mode.
        /// </summary>
        private int _HabilitaCancelar;
        public int HabilitaCancelar
        {
            get { return _HabilitaCancelar; }
            set 
            {
                this.ChangeProperty(ref _HabilitaCancelar, value);
                CancelarCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The setter re-evaluates AtivarCommand, whose CanExecute simply returns this flag.
        /// </summary>
        private bool _HabilitaAtivar;
        public bool HabilitaAtivar
        {
            get { return _HabilitaAtivar; }
            set 
            {
                this.ChangeProperty(ref _HabilitaAtivar, value);
                AtivarCommand?.RaiseCanExecuteChanged();
            }
        }

        private ObservableCollection<Leitura> _Leituras;

        public ObservableCollection<Leitura> Leituras
        {
            get { return _Leituras; }
            set 
            { 
                this.ChangeProperty(ref _Leituras, value); 
            }
        }

        private AsyncDelegateCommand _AtivarCommand;

        /// <summary>
        /// Comando que ativa a propriedade atuador para teste
        /// </summary>
        public AsyncDelegateCommand AtivarCommand
        {
            get { return _AtivarCommand; }
            set { this.ChangeProperty(ref _AtivarCommand, value); }
        }

        public AtuadorAjustePresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            ContinuarCommand = new AsyncDelegateCommand(OnContinuar);

            CancelarCommand = new AsyncDelegateCommand(OnCancelar, PodeCancelar);

            AtivarCommand = new AsyncDelegateCommand(OnAtivarCommand, () => HabilitaAtivar);

            Leituras = new ObservableCollection<Leitura>();

            // The readings are cleared whenever the view disappears, and "Ini_" clears them again.
            View.Disappearing += this.View_Disappearing;
        }

        /// <summary>
        /// Only Desabilitado blocks cancel; any other number, including one outside the enum,
        /// allows it.
        /// </summary>
        private bool PodeCancelar()
        {
            if (HabilitaCancelar == (int)HabilitaCancelarEnum.Desabilitado)
            {
                return false;
            }
            return true;
        }

        DialogoConfirmarPresenter dialogoConfirmarCancelar;
        /// <summary>
        /// Asks for confirmation first; declining leaves the screen and the scanner untouched.
        /// </summary>
        private async Task OnCancelar()
        {
            ajusteCancellationTokenSource = new CancellationTokenSource();
            var Strings = Aplicativo.GetService<IStringsService>();
            var ajuste = Aplicativo.GetPresenter<EfetuarAjustePresenter>().Ajuste;
            var Comando = " ";
            // The confirmation text depends on the adjustment group, and any group not listed gets
            // the generic adjustment text.
            switch (ajuste.Grupo)
            {
                case "ajuste_grupoProcedimentos":
                    Comando = "avancado_cancelarProcedimento";
                    break;
                case "ajuste_grupoProgramacoes":
                    Comando = "avancado_cancelarProgramacao";
                    break;
                case "ajuste_grupoTestes":
                    Comando = "avancado_cancelarTeste";
                    break;
                default:
                    Comando = "avancado_cancelarAjuste";
                    break;
            }
            dialogoConfirmarCancelar = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();
            var Resposta = await dialogoConfirmarCancelar.ShowYesNo(Strings.GetString(Comando));
            if (Resposta == RespostaDialogoConfirmacao.Sim)
            {
                /// desabilitado = 0,
                /// habilitadoAjuste = 1 somente comando bluetooth
                /// habilitadoAtuador = 2 habilita cancelamento na tela para o scanner enviar comando de cancelamento para o prog.
                if (this.HabilitaCancelar == (int)HabilitaCancelarEnum.HabilitadoAtuador)
                {
                    EnviarComando("[Atuador]_Cancelar");
                    ExibirTelaAguarde();
                }
                else if (this.HabilitaCancelar == (int)HabilitaCancelarEnum.HabilitadoAjuste)
                {
                    // The Bluetooth cancel is awaited before the token is cancelled and before the
                    // screen goes back to the advanced tests menu.
                    await Aplicativo.GetService<BluetoothService>().Protocolo.CancelarAjusteAsync();
                    ajusteCancellationTokenSource.Cancel();
                    Aplicativo.GetPresenter<MenuTestesPresenter>().ShowBackAvancado();
                }
            }
            // The field points to the dialog only while the question is open.
            dialogoConfirmarCancelar = null;
        }

        private void View_Disappearing(object sender, EventArgs e)
        {
            this.Leituras.Clear();
        }

        /// <summary>
        /// Sends the opposite of the current StatusTeste. StatusTeste itself flips only when the
        /// scanner answers "OK", which also enables Ativar again.
        /// </summary>
        private Task OnAtivarCommand()
        {
            HabilitaAtivar = false;
            if (StatusTeste != true)
            {
                EnviarComando("[Atuador]_Ativado");
            }
            else
            {
                EnviarComando("[Atuador]_Desativado");
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The wait screen replaces this one until the scanner sends its next command.
        /// </summary>
        private Task OnContinuar()
        {
            EnviarComando("[Atuador]_Continuar");
            ExibirTelaAguarde();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Example: "Ini_00A1_2_1" reads "00A1" at index 4 as 161, so Texto becomes Prefixo +
        /// "ajustes_descricao_161". It reads the digit at index 9 as HabilitaCancelar 2 and the
        /// digit at index 11 as 1, so StatusTeste is true. Text matching none of the three forms is
        /// ignored.
        /// </summary>
        public override void ProcessarComando(string Comando, string Argumentos)
        {
            if (Argumentos.StartsWith("Ini_"))
            {
                this.Leituras.Clear();
                ShowLabelLeituras = false;
                HabilitaAtivar = true;
                var identificador = Argumentos.Substring(4, 4);
                Texto = Raven.ScannerDiesel.Core.Kernel.Dados.Instance.Prefixo + "ajustes_descricao_" + Convert.ToInt32(identificador, 16).ToString();

                HabilitaCancelar = Convert.ToInt32(Argumentos.Substring(9, 1), 16);
                var stateTest = Convert.ToInt32(Argumentos.Substring(11, 1), 16);
                // Convert.ToBoolean treats any nonzero digit as true.
                StatusTeste = Convert.ToBoolean(stateTest);

                ShowView();
            }
            else if (Argumentos.StartsWith("Lt_"))
            {
                ShowLabelLeituras = true;
                // Readings are keyed by Identificador: a new one is appended and an existing one
                // only has its Valor replaced, so the list keeps the order of first arrival.
                var leitura = Leitura.Parse(Argumentos.Substring(3));
                if (!this.Leituras.Any(l => l.Identificador == leitura.Identificador))
                {
                    this.Leituras.Add(leitura);
                }
                else
                {
                    for(int i=0 ; i<this.Leituras.Count; i++)
                    {
                        if (this.Leituras[i].Identificador == leitura.Identificador)
                        {
                            this.Leituras[i].Valor = leitura.Valor;
                            break;
                        }
                    }               
                }
            }
            else if (Argumentos.Equals("OK"))
            {
                // The scanner's "OK" confirms the toggle started by OnAtivarCommand.
                HabilitaAtivar = true;
                StatusTeste = !StatusTeste;
            }
        }
    }
}
