/*
 * Runs the whole sequence that takes a selected vehicle system from the user's choice to the test
 * menu. IniciarTeste shows a connecting dialog and starts loading faults in the background. It
 * then resolves the system code, checks the hardware and starts firmware, sets the system on the
 * device, connects, stores the model as a recent entry and opens MenuTestesPresenter. The helper
 * steps that return false have already closed the dialog and shown a message, so IniciarTeste just
 * returns. The static flags FirmwareVersion.HardwareLegado and Aplicativo.DebugMode are read at
 * almost every step, and most error branches call ArquivoInterromper only when both are false.
 */
using Raven.ScannerDiesel.Core.DebugMode;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Presenter.AtualizacaoLiberacao;
using Raven.ScannerDiesel.Core.Presenter.Conectar;
using Raven.ScannerDiesel.Core.Presenter.Configuracoes;
using Raven.ScannerDiesel.Core.Presenter.Testes;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Dados;
using Raven.ScannerDiesel.DebugMode;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Util
{
    public class ConexaoUtil
    {
        #region LOGGER
        private static readonly NLog.Logger logger = NLog.LogManager.GetLogger(typeof(ConexaoUtil).FullName);
        #endregion

        /// <summary>
        /// Step order matters: faults must finish loading before SetarSistema, and ConectarSistema
        /// must fill funcoes and sessaoUso before the freeze-frame check and the menu use them. The
        /// connecting dialog stays open from the start until one of the early returns closes it or
        /// the menu call returns.
        /// </summary>
        public static async Task IniciarTeste(Sistema Sistema, SistemaDebug SistemaDebug, Modelo Modelo)
        {
            Aplicativo Aplicativo = Aplicativo.Instance;
            IStringsService strings = Aplicativo.GetService<IStringsService>();
            BluetoothService bt = Aplicativo.GetService<BluetoothService>();
            SettingsService settings = Aplicativo.GetService<SettingsService>();

            DialogoMensagemConectandoPresenter mensagem = Aplicativo.GetPresenter<DialogoMensagemConectandoPresenter>();

            await mensagem.Show();

            logger.Debug("Iniciando carregamento da lista de falhas de forma assincrona");
            FalhasService falhas = Aplicativo.GetService<FalhasService>();
            // Fault loading runs on a long-running task, so it overlaps the firmware steps below
            // instead of delaying them; it is awaited only just before the system is set on the
            // device.
            Task taskCarregarFalhas = Task.Factory.StartNew(() => falhas.CarregarFalhas(Sistema), TaskCreationOptions.LongRunning);

            // On legacy hardware the code is looked up by the legacy enum name. A null result
            // means no code is known for the system, which VerificaHardwareLegado treats as an
            // error on ScannerDiesel legacy hardware.
            string codigoSistemaSelecionado = Raven.ScannerDiesel.Core.Kernel.Dados.Instance.GetCodigoSistema(FirmwareVersion.HardwareLegado ? Sistema.NomeEnumLegado : Sistema.NomeEnum);

            if (Aplicativo.DebugMode)
            {
                // In debug mode the code may be replaced by the chosen debug system's code, so
                // everything below works with that code instead.
                codigoSistemaSelecionado = VerificaModoDebug(Sistema, SistemaDebug, Aplicativo, codigoSistemaSelecionado);
            }

            // In debug mode the hardware check and firmware start are skipped unless
            // DebugOptions.CarregarFirmware is set; outside debug mode they always run.
            if (!Aplicativo.DebugMode || DebugOptions.CarregarFirmware)
            {
                bool retornoConexao = await VerificaHardwareLegado(mensagem, codigoSistemaSelecionado);

                if (!retornoConexao)
                    return;

                // IniciaFirmware returns nothing, so the flow continues here whatever its result
                // was.
                await IniciaFirmware(Sistema, Aplicativo, strings, bt, mensagem);
            }

            logger.Debug("Esperando o carregamento de falhas finalizar, se necessário");
            await taskCarregarFalhas;
            logger.Debug("Carregamento de falhas finalizado");

            var resultadoSistemaSuportado = await SetarSistema(Sistema, Modelo, Aplicativo, strings, bt, settings, mensagem, codigoSistemaSelecionado);

            if (!resultadoSistemaSuportado)
                return;

            // These Result holders act as output parameters: ConectarSistema fills the
            // supported-function flags and the usage-session id. sessaoUso stays Guid.Empty when
            // the statistics call is skipped (simulator or legacy hardware).
            Result<FuncoesSuportadas> funcoes = new Result<FuncoesSuportadas>();
            Result<Guid> sessaoUso = new Result<Guid>(Guid.Empty);


            var resultConectar = await ConectarSistema(Sistema, Modelo, Aplicativo, strings, bt, mensagem, funcoes, sessaoUso);

            if (!resultConectar)
                return;

            RegistraSistemaRecente(Sistema, Modelo, Aplicativo);

            bool possuiFreezeFrame = false;

            // Adjustments are queried only on non-legacy hardware whose connection reported the
            // Avancado flag.
            if (!FirmwareVersion.HardwareLegado && (funcoes.Value & FuncoesSuportadas.Avancado) == FuncoesSuportadas.Avancado)
            {
                Result<List<Ajuste>> retAjustes = new Result<List<Ajuste>>();
                
                await bt.Protocolo.ListarAjustesAsync(retAjustes);

                int idFreezeFrame = Raven.ScannerDiesel.Core.Kernel.Dados.Instance.EnumAjustes["Ajuste_FreezeFrameData"];

                if (retAjustes.Value.Any(aj => aj.Identificador == idFreezeFrame))
                {
                    possuiFreezeFrame = true;

                    // If freeze-frame is the only adjustment, the Avancado bit is cleared and the
                    // freeze-frame option is passed on separately. For example, with a list
                    // holding only the freeze-frame adjustment, Avancado is removed and
                    // possuiFreezeFrame is true. With freeze-frame plus one other adjustment,
                    // Avancado stays set.
                    if (retAjustes.Value.Count == 1)
                    {
                        funcoes.Value &= ~FuncoesSuportadas.Avancado;
                    }
                }
            }

            await Aplicativo.GetPresenter<MenuTestesPresenter>().Show(funcoes.Value, Modelo, Sistema, SistemaDebug, sessaoUso, possuiFreezeFrame);

            // Closed only after the menu's Show call completes, so the connecting dialog covers
            // the whole successful path.
            await mensagem.Close();
        }

        /// <summary>
        /// Keeps a most-recent-first list of at most five models, persisted through
        /// ISistemasRecentesService. Nothing is recorded in simulator mode or when no model was
        /// selected.
        /// </summary>
        private static void RegistraSistemaRecente(Sistema sistemaSelecionado, Modelo modeloSelecionado, Aplicativo Aplicativo)
        {
            if (!Aplicativo.ModoSimulador && modeloSelecionado != null)
            {
                ISistemasRecentesService sistemasRecentesService = Aplicativo.GetService<ISistemasRecentesService>();
                List<ItemRecente> sistemasRecentes = sistemasRecentesService.CarregarLista();

                // A match compares maker, model name and year range only. The system and engine
                // are not compared, so choosing another system on the same model counts as a
                // repeat.
                List<ItemRecente> repetidos = sistemasRecentes.Where(s => s.Montadora == modeloSelecionado.Montadora.Nome &&
                                                                 s.Modelo == modeloSelecionado.Nome &&
                                                                 s.AnoInicial == modeloSelecionado.AnoInicial &&
                                                                 s.AnoFinal == modeloSelecionado.AnoFinal).ToList();

                if (repetidos != null && repetidos.Count() > 0)
                {
                    foreach (var item in repetidos)
                    {
                        sistemasRecentes.Remove(item);
                    }

                    // Every matching entry is removed and the first one is reinserted at the top.
                    // Its stored Sistema and Motor are kept as they were, not replaced with the
                    // current selection.
                    sistemasRecentes.Insert(0, repetidos[0]);
                }
                else
                {

                    sistemasRecentes.Insert(0, new ItemRecente
                    {
                        Sistema = sistemaSelecionado.Nome,
                        Montadora = modeloSelecionado.Montadora.Nome,
                        Modelo = modeloSelecionado.Nome,
                        Motor = modeloSelecionado.Motor,
                        AnoInicial = modeloSelecionado.AnoInicial,
                        AnoFinal = modeloSelecionado.AnoFinal,
                        Logo = modeloSelecionado.Montadora.Logo
                    });
                }

                // Trims from the end, dropping the oldest entries. For example, five stored
                // entries plus a new one give six, so the sixth (oldest) is removed before saving.
                while (sistemasRecentes.Count > 5)
                {
                    sistemasRecentes.RemoveAt(sistemasRecentes.Count - 1);
                }

                sistemasRecentesService.SalvarLista(sistemasRecentes);
            }
        }

        /// <summary>
        /// Connects to the ECU and returns true only for ConectarResult.Ok. Every failure closes
        /// the dialog and shows a message chosen by the result; on non-debug, non-legacy hardware
        /// it first calls ArquivoInterromper on the device.
        /// </summary>
        private static async Task<bool> ConectarSistema(Sistema sistemaSelecionado, Modelo modeloSelecionado, Aplicativo Aplicativo, IStringsService strings, BluetoothService bt, DialogoMensagemConectandoPresenter mensagem, Result<FuncoesSuportadas> funcoes, Result<Guid> registroUso)
        {
            // ConectarAsync fills funcoes with the supported-function flags read during
            // connection.
            var resultado = await bt.Protocolo.ConectarAsync(funcoes);

            try
            {
                switch (resultado)
                {
                    case ConectarResult.Ok:
                        break;
                    case ConectarResult.ErroCanalEmCurto:
                        if (!Aplicativo.DebugMode && !FirmwareVersion.HardwareLegado)
                        {
                            await bt.Protocolo.ArquivoInterromper();
                        }

                        await mensagem.Close();
                        await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("conectar_Curto"));

                        return false;
                    case ConectarResult.ErroIgnicaoDesligada:
                        if (!Aplicativo.DebugMode && !FirmwareVersion.HardwareLegado)
                        {
                            await bt.Protocolo.ArquivoInterromper();
                        }

                        await mensagem.Close();
                        await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("conectar_ErroIgnicaoDesligada"));

                        return false;
                    case ConectarResult.ErroFalhaConectar:
                        if (!Aplicativo.DebugMode && !FirmwareVersion.HardwareLegado)
                        {
                            await bt.Protocolo.ArquivoInterromper();
                        }

                        await mensagem.Close();
                        await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("conectar_ErroConectar"));

                        return false;
                    // Any other result value gets the generic connection error.
                    default:
                        if (!Aplicativo.DebugMode && !FirmwareVersion.HardwareLegado)
                        {
                            await bt.Protocolo.ArquivoInterromper();
                        }

                        await mensagem.Close();
                        await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("conectar_ErroGenerico"));

                        return false;
                }
            }
            finally
            {
                if (!Aplicativo.ModoSimulador && !FirmwareVersion.HardwareLegado)
                {
                    bool possuiCodigoECU = (funcoes.Value & FuncoesSuportadas.CodigoECU) == FuncoesSuportadas.CodigoECU;

                    // The returned id is stored into the caller's Result holder and later passed
                    // to the test menu.
                    registroUso.Value = await Aplicativo.GetService<EstatisticasService>().RegistraUsoSistemaECU(sistemaSelecionado, modeloSelecionado, resultado, possuiCodigoECU, false);
                }
            }

            return true;
        }

        /// <summary>
        /// Sends the system code to the device and returns true for any result not listed in the
        /// switch. Each listed error closes the dialog, shows a message and returns false. Every
        /// error except ErroBT first calls ArquivoInterromper when not in debug mode and not on
        /// legacy hardware.
        /// </summary>
        private static async Task<bool> SetarSistema(Sistema sistemaSelecionado, Modelo modeloSelecionado, Aplicativo Aplicativo, IStringsService strings, BluetoothService bt, SettingsService settings, DialogoMensagemConectandoPresenter mensagem, string codigoSistemaSelecionado)
        {
            switch (await bt.Protocolo.SetarSistemaExAsync(codigoSistemaSelecionado))
            {
                // A Bluetooth error skips ArquivoInterromper and shows only the generic message.
                case SetarSistemaResult.ErroBT:
                    await mensagem.Close();

                    await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("conectar_ErroGenerico"));
                    return false;

                case SetarSistemaResult.ErroSistemaInexistente:
                    await mensagem.Close();

                    // On ScannerDiesel legacy hardware an unknown system is reported as a hardware
                    // problem, offering the self-test, instead of the "system doesn't exist"
                    // message.
                    if (settings.App == TipoApp.ScannerDiesel && FirmwareVersion.HardwareLegado)
                    {
                        await MostrarErroHardware();

                        return false;
                    }

                    if (!Aplicativo.DebugMode && !FirmwareVersion.HardwareLegado)
                    {
                        await bt.Protocolo.ArquivoInterromper();
                    }

                    await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("conectar_SistemaInexistente"));

                    return false;
                case SetarSistemaResult.ErroSistemaNaoLiberado:
                    if (!Aplicativo.DebugMode && !FirmwareVersion.HardwareLegado)
                    {
                        await bt.Protocolo.ArquivoInterromper();
                    }

                    await mensagem.Close();

                    SettingsService settingsService = Aplicativo.GetService<SettingsService>();

                    if (settingsService.App == TipoApp.ScannerDiesel)
                    {
                        // The message names the injection system: if the selected one isn't an
                        // injection system, the model's first injection system is used. If the
                        // model has none, the code falls back to the selected system.
                        Sistema sistemaPrincipal = sistemaSelecionado;

                        if (!sistemaPrincipal.TipoSistema.Injecao && modeloSelecionado != null)
                        {
                            sistemaPrincipal = modeloSelecionado.Sistemas.FirstOrDefault(s => s.TipoSistema.Injecao);
                        }

                        // The first group's NomeUrl is parsed as an integer and formatted into the
                        // message. int.Parse throws when it isn't numeric, and First throws when
                        // there are no groups.
                        int nomeUrl = int.Parse(sistemaPrincipal != null ? sistemaPrincipal.Grupos.First().NomeUrl : sistemaSelecionado.Grupos.First().NomeUrl);

                        await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(string.Format(strings.GetString("conectar_SistemaNaoLiberado"), nomeUrl));
                    }
                    else
                    {
                        await mensagem.Close();

                        // Outside ScannerDiesel the block is presented as an expiry, and answering
                        // yes opens synchronization.
                        RespostaDialogoConfirmacao resposta = await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(strings.GetString("conectar_bloqueadoVencimento"));

                        if (resposta == RespostaDialogoConfirmacao.Sim)
                        {
                            Aplicativo.GetPresenter<SincronizacaoScannerPresenter>().Show();
                        }
                    }

                    return false;
                case SetarSistemaResult.ErroDefeitoInterno:
                    if (!Aplicativo.DebugMode && !FirmwareVersion.HardwareLegado)
                    {
                        await bt.Protocolo.ArquivoInterromper();
                    }

                    await mensagem.Close();

                    await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("conectar_DefeitoInterno"));

                    return false;
                case SetarSistemaResult.ErroVersaoHardwareIncompativel:
                    if (!Aplicativo.DebugMode && !FirmwareVersion.HardwareLegado)
                    {
                        await bt.Protocolo.ArquivoInterromper();
                    }

                    await mensagem.Close();

                    await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("conectar_ErroConectar"));

                    return false;
                // The device requires synchronization; a yes answer opens the synchronization
                // screen and waits for it.
                case SetarSistemaResult.ErroSincronizacao:
                    if (!Aplicativo.DebugMode && !FirmwareVersion.HardwareLegado)
                    {
                        await bt.Protocolo.ArquivoInterromper();
                    }

                    await mensagem.Close();

                    RespostaDialogoConfirmacao respostaSinc = await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(strings.GetString("conectar_requerSincronizacao"));

                    if (respostaSinc == RespostaDialogoConfirmacao.Sim)
                    {
                        await Aplicativo.GetPresenter<SincronizacaoScannerPresenter>().Show();
                    }

                    return false;
                // Handled like ErroSistemaNaoLiberado, except the dialog is closed only once and
                // the synchronization screen is awaited.
                case SetarSistemaResult.ErroBloqueado:
                    if (!Aplicativo.DebugMode && !FirmwareVersion.HardwareLegado)
                    {
                        await bt.Protocolo.ArquivoInterromper();
                    }

                    await mensagem.Close();

                    if (Aplicativo.GetService<SettingsService>().App == TipoApp.ScannerDiesel)
                    {
                        Sistema sistemaPrincipal = sistemaSelecionado;

                        if (!sistemaPrincipal.TipoSistema.Injecao && modeloSelecionado != null)
                        {
                            sistemaPrincipal = modeloSelecionado.Sistemas.FirstOrDefault(s => s.TipoSistema.Injecao);
                        }

                        int nomeUrl = int.Parse(sistemaPrincipal != null ? sistemaPrincipal.Grupos.First().NomeUrl : sistemaSelecionado.Grupos.First().NomeUrl);

                        await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(string.Format(strings.GetString("conectar_SistemaNaoLiberado"), nomeUrl));
                    }
                    else
                    {
                        RespostaDialogoConfirmacao resposta = await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(strings.GetString("conectar_bloqueadoVencimento"));

                        if (resposta == RespostaDialogoConfirmacao.Sim)
                        {
                            await Aplicativo.GetPresenter<SincronizacaoScannerPresenter>().Show();
                        }
                    }
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Asks the device to start the firmware for the selected system. The three error results
        /// share one generic message after closing the dialog; every other result passes silently.
        /// </summary>
        private static async Task IniciaFirmware(Sistema sistemaSelecionado, Aplicativo Aplicativo, IStringsService strings, BluetoothService bt, DialogoMensagemConectandoPresenter mensagem)
        {
            switch (await bt.Protocolo.IniciaFirmwareSistema(sistemaSelecionado))
            {
                case IniciaFirmwareSistemaResult.ErroBT:
                case IniciaFirmwareSistemaResult.ErroInstalandoFirmware:
                case IniciaFirmwareSistemaResult.ErroExecutarSistema:
                    await mensagem.Close();

                    await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(strings.GetString("conectar_ErroGenerico"));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns false only for ScannerDiesel on legacy hardware when no system code was found.
        /// It then waits 3000 ms with the connecting dialog still shown, closes it and offers the
        /// hardware error dialog. In all other cases it returns true and does nothing.
        /// </summary>
        private static async Task<bool> VerificaHardwareLegado(DialogoMensagemConectandoPresenter mensagem, string codigoSistemaSelecionado)
        {
            SettingsService settingsService = Aplicativo.Instance.GetService<SettingsService>();

            if (settingsService.App == TipoApp.ScannerDiesel && codigoSistemaSelecionado == null && FirmwareVersion.HardwareLegado)
            {
                await Task.Delay(3000);
                await mensagem.Close();

                await MostrarErroHardware();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Always clears Dados.ModoLegado when called. The code is replaced only when the selected
        /// system's enum name equals NomeEnumSistemaTeste and a debug system was chosen; the debug
        /// system's name is then saved as UltimoSistemaDebug in the settings. Otherwise the
        /// incoming code is returned unchanged.
        /// </summary>
        private static string VerificaModoDebug(Sistema sistemaSelecionado, SistemaDebug SistemaDebugSelecionado, Aplicativo Aplicativo, string codigoSistemaSelecionado)
        {
            Raven.ScannerDiesel.Core.Kernel.Dados.ModoLegado = false;
            if (sistemaSelecionado.NomeEnum == NomeEnumSistemaTeste && SistemaDebugSelecionado != null)
            {
                codigoSistemaSelecionado = SistemaDebugSelecionado.Codigo;

                SettingsService SettingsService = Aplicativo.GetService<SettingsService>();
                SettingsService.UltimoSistemaDebug = SistemaDebugSelecionado.Nome;
            }

            return codigoSistemaSelecionado;
        }

        /// <summary>
        /// Enum name of the selected system that enables debug code substitution in
        /// VerificaModoDebug.
        /// </summary>
        private const string NomeEnumSistemaTeste = "Sist_Fiat_4AF_Flex";

        /// <summary>
        /// Asks a yes/no question about a hardware error; a yes opens the auto-test screen and
        /// waits for it to finish before returning.
        /// </summary>
        private static async Task MostrarErroHardware()
        {
            IStringsService strings = Aplicativo.Instance.GetService<IStringsService>();

            RespostaDialogoConfirmacao resposta = await Aplicativo.Instance.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(strings.GetString("conectar_ErroHardware"));

            if (resposta == RespostaDialogoConfirmacao.Sim)
            {
                await Aplicativo.Instance.GetPresenter<AutoTestePresenter>().Show();
            }
        }
    }
}
