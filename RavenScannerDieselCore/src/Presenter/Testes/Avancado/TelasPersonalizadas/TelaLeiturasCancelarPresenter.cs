/*
 * Drives a screen that shows live readings with a Continue button and an optional Cancel button.
 * The screen is controlled by text commands whose arguments start with Cfg_ or Lt_. A Cfg_ command
 * resets the readings, sets whether Cancel is enabled, sets the screen text and then shows the
 * view. Each Lt_ command adds a reading, or updates one that has the same identifier. Continue,
 * and Cancel once confirmed, send a command string back and show a wait screen.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas;

namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas
{
    using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
    [ComandoAjuste("[TelaLeiturasCancelar]")]
    public class TelaLeiturasCancelarPresenter : TelaBasePresenter<ITelaLeiturasCancelarView>, ICancelarCanExecuteHandler
    {
        /// <summary>
        /// Same text as the ComandoAjuste attribute. Used as the prefix of the commands sent back,
        /// followed by _Cancelar or _Continuar.
        /// </summary>
        const string ComandoTelaLeiturasCancelarPresenter = "[TelaLeiturasCancelar]";

        private string _Texto;
        private bool _MostraHeaderLeituras;
        private ObservableCollection<Leitura> _Leituras;
        /// <summary>
        /// False until a Cfg_ command arrives and set only by that command. Both CancelarCommand
        /// and CancelarCanExecute read it.
        /// </summary>
        private bool BotaoCancelar = false;

        //Texto da tela
        public string Texto { get => _Texto; set => ChangeProperty(ref _Texto, value); }

        //Display do header de leituras
        public bool MostraHeaderLeituras { get => _MostraHeaderLeituras; set => ChangeProperty(ref _MostraHeaderLeituras, value); }

        public ObservableCollection<Leitura> Leituras { get => _Leituras; set => ChangeProperty(ref _Leituras, value); }

        public TelaLeiturasCancelarPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            Leituras = new ObservableCollection<Leitura>();

            ContinuarCommand = new AsyncDelegateCommand(OnContinuar);
            CancelarCommand = new AsyncDelegateCommand(OnCancelar, () => BotaoCancelar);

            View.Disappearing += View_Disappearing;
        }

        /// <summary>
        /// Holds the confirmation dialog only while its answer is awaited, then goes back to null.
        /// </summary>
        DialogoConfirmarPresenter dialogoConfirmarCancelar;
        private async System.Threading.Tasks.Task OnCancelar()
        {
            var stringsService = Aplicativo.GetService<IStringsService>();

            string key;
            // The question text depends on the group of the adjustment held by
            // EfetuarAjustePresenter. Any group not listed falls back to the generic cancel
            // string.
            switch (Aplicativo.GetPresenter<EfetuarAjustePresenter>().Ajuste.Grupo)
            {
                case "ajuste_grupoProcedimentos":
                    key = "avancado_cancelarProcedimento";
                    break;
                case "ajuste_grupoProgramacoes":
                    key = "avancado_cancelarProgramacao";
                    break;
                case "ajuste_grupoTestes":
                    key = "avancado_cancelarTeste";
                    break;
                default:
                    key = "avancado_cancelarAjuste";
                    break;
            }

            dialogoConfirmarCancelar = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();
            var Resposta = await dialogoConfirmarCancelar.ShowYesNo(stringsService.GetString(key));
            // Only a Sim answer sends the cancel command. Any other answer leaves the screen as it
            // is.
            if (Resposta == RespostaDialogoConfirmacao.Sim)
            {
                EnviarComando($"{ComandoTelaLeiturasCancelarPresenter}_Cancelar");
                ExibirTelaAguarde();
            }
            dialogoConfirmarCancelar = null;
        }

        private System.Threading.Tasks.Task OnContinuar()
        {
            EnviarComando($"{ComandoTelaLeiturasCancelarPresenter}_Continuar");
            ExibirTelaAguarde();
            return System.Threading.Tasks.Task.CompletedTask;
        }

        private void View_Disappearing(object sender, EventArgs e)
        {
            // Clearing here means a later showing does not start with readings left from the
            // previous one.
            Leituras.Clear();
            MostraHeaderLeituras = false;
        }

        public override void ProcessarComando(string Comando, string Argumentos)
        {
            if (Argumentos.StartsWith("Cfg_"))
            {
                Leituras.Clear();
                MostraHeaderLeituras = false;

                var chrArray = Argumentos.Split(new[] { '_' });
                // The second field is an integer: zero disables Cancel and any other value enables
                // it, so Cfg_1_1A enables it. Convert throws if the field is missing or is not an
                // integer.
                BotaoCancelar = Convert.ToBoolean(Convert.ToInt32(chrArray[1]));
                // Tells EfetuarAjustePresenter that the availability of Cancel may have changed.
                Aplicativo.GetPresenter<EfetuarAjustePresenter>().RaiseCancelarCanExecuteChanged();

                if (chrArray.Length > 2)
                {
                    // The third field is hexadecimal. For Cfg_1_1A, 1A is 26, so Texto becomes the
                    // prefix plus "textos_26". A blank field gives empty text.
                    Texto = string.IsNullOrWhiteSpace(chrArray[2]) ? string.Empty : Dados.Instance.Prefixo + "textos_" + Convert.ToInt32(chrArray[2], 16).ToString();
                }
                else
                {
                    Texto = string.Empty;
                }

                ShowView();
            }
            else if (Argumentos.StartsWith("Lt_"))
            {
                MostraHeaderLeituras = true;
                // Everything after the three-character Lt_ prefix is parsed as one reading.
                Leitura leitura = Leitura.Parse(Argumentos.Substring(3));

                // Identifiers stay unique in the list. A new identifier is appended. A known one
                // only has its Valor replaced, so the reading keeps its position.
                if (!Leituras.Any(l => l.Identificador == leitura.Identificador))
                {
                    Leituras.Add(leitura);
                }
                else
                {
                    for (int i = 0; i < Leituras.Count; i++)
                    {
                        if (Leituras[i].Identificador == leitura.Identificador)
                        {
                            Leituras[i].Valor = leitura.Valor;
                            break;
                        }
                    }
                }
            }
        }


        public bool CancelarCanExecute()
        {
            // Reflects the last Cfg_ command, and is false before any Cfg_ command.
            return BotaoCancelar;
        }

    }
}
