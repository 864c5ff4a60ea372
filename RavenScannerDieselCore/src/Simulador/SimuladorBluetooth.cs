/*
 * Simulates the scanner's Bluetooth link inside the app. Commands passed to EnviarComando are
 * split into a name and arguments at the first '=', looked up in a handler table and run on a
 * thread-pool task. Each handler answers through ComandoRecebido, which raises OnComandoRecebido
 * as if the scanner had replied. Vehicle behaviour is delegated to a SistemaBase chosen by
 * Sistema_Set, which must come before Conectar, and Conectar before the reading, fault and
 * adjustment commands. Oscilloscope commands go to a SimuladorOsciloscopio created by OSC_Start,
 * and an optional SimuladorFirewall takes Conectar, Ajuste and Ajuste_Cancelar while it is locked.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NLog;
using Raven.Constantes.BluetoothCore;
using Raven.ScannerDiesel.Core.DebugMode;
using static Raven.ScannerDiesel.Core.Kernel.Dados;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Simulador.Osciloscopio;
using Java.Nio;

namespace Raven.ScannerDiesel.Core.Simulador
{
    public class SimuladorBluetooth : BluetoothService
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(SimuladorBluetooth).FullName);

        /// <summary>
        /// Keys must match the command name exactly, including case; a name with no entry makes the
        /// dictionary lookup in EnviarComando throw inside its task, so no reply is sent.
        /// </summary>
        private readonly Dictionary<string, Action<string>> commandHandlers;
        /// <summary>
        /// Stays null unless both debug flags checked in the constructor are set; every use checks
        /// for null first, and Sistema_Set locks it again by clearing Desbloqueado.
        /// </summary>
        private SimuladorFirewall firewall;
        /// <summary>
        /// Null until the first successful Sistema_Set; it is replaced only when a new Sistema_Set
        /// arrives while the current system is not connected.
        /// </summary>
        private SistemaBase sistemaSetado;
        /// <summary>
        /// Created on the first OSC_Start and kept afterwards; the OSC handlers and the
        /// settings-command lambdas read it without a null check, so OSC_Start has to arrive first.
        /// </summary>
        private SimuladorOsciloscopio osciloscopioSimulacao;

        // o objetivo de "conectado" é simular qual o estado que o módulo bluetooth está
        // lembrando que depois da conexão bluetooth, ainda é preciso iniciar uma comunicação
        // com a presença de algum veículo.
        private bool conectado;

        public SimuladorBluetooth(Aplicativo Aplicativo)
            : base(Aplicativo)
        {
            // The loop after this initializer writes through the indexer, so an oscilloscope
            // command whose name is already a key here replaces that handler instead of throwing.
            commandHandlers = new Dictionary<string, Action<string>>
                {
                    {"Ping", PingHandler},
                    {"Versao", VersaoHandler},
                    {"Scanner_ID", ScannerIDHandler},
                    {"Bloco_Verificar", BlocoVerificarHandler},
                    {"Sistema_Set", SistemaSetHandler},
                    {"Conectar", ConectarHandler},
                    {"Listar_Leituras", ListarLeiturasHandler},
                    {"CfgLeitura", CfgLeiguraHandler},
                    {"CfgLeituraAll", CfgLeituraAllHandler},
                    {"Desconectar", DesconectarHandler},
                    {"Listar_Falhas", ListarFalhasHandler},
                    {"Erase", EraseHandler},
                    {"Listar_Cod_ECU", ListarCodECUHandler},
                    {"CfgAtuador", CfgAtuadorHandler},
                    {"Listar_Ajustes", ListarAjustesHandler},
                    {"Ajuste_Iniciar", AjusteIniciarHandler},
                    {"Ajuste", AjusteHandler},
                    {"Ajuste_Cancelar", AjusteCancelarHandler},
                    {"Listar_Atuadores", ListarAtuadoresHandler},
                    {"Licenca_DataCheck", LicencaDataCheckHandler},
                    {"Licenca_Update", LicencaUpdateHandler},
                    {"RTC_Sinc_Start", RTCSincStartHandler},
                    {"RTC_Sinc_Update", RTCSincUpdateHandler},
                    {"Arquivo_Interromper", ArquivoInterromperHandler},
                    {"Promiscuo_Conectar", PromiscuoConectarHandler},
                    {"Promiscuo_Set", PromiscuoSetHandler},                    
                    {"OSC_Start", OscStartHandler},
                    {"OSC_Stop", OscStopHandler},
                    {"OSC_StatusCal", OscStatusCalHandler},
                    {"OSC_RunStop", OscRunStopHandler},
                    {"OSC_Calibra0V", OscCalibra0VHandler},
                    {"Bloco_Liberar", BlocoLiberarHandler},
                    {"AutoTeste", AutoTesteHandler},
                };

            // The oscilloscope's settings commands change the state that its next config frame reports.
            foreach (var comando in SimuladorOsciloscopio.Comandos)
                commandHandlers[comando] = args => osciloscopioSimulacao.Comando(comando, args);

            // Uses the instance passed in rather than Aplicativo.Instance, which Sistema_Set reads
            // later.
            if (Aplicativo.DebugMode && DebugOptions.SimularConexaoGateway)
                firewall = new SimuladorFirewall(this);
        }

        private void OscRunStopHandler(string obj)
        {
            // Needs osciloscopioSimulacao to have been created by OSC_Start; the argument is not
            // used.
            osciloscopioSimulacao.OscRunStop();
        }

        private void OscCalibra0VHandler(string obj)
        {
            osciloscopioSimulacao.OscCalibra0V();
        }

        private void OscStatusCalHandler(string obj)
        {
            osciloscopioSimulacao.OscStatusCal();
        }

        private void OscStopHandler(string obj)
        {
            osciloscopioSimulacao.OscStop();
        }

        /// <summary>
        /// Creates the simulator only on the first start, so later starts reuse the same instance
        /// and keep its settings; the argument is ignored.
        /// </summary>
        private void OscStartHandler(string sample)
        {
            if (osciloscopioSimulacao == null)
            {
                osciloscopioSimulacao = new SimuladorOsciloscopio(this);
            }
            osciloscopioSimulacao.OscStart();
        }
        
        /// <summary>
        /// The address is ignored; the link counts as up at once, and listeners are notified
        /// through the change event.
        /// </summary>
        public override void Start(string BtAddress)
        {
            this.conectado = true;
            RaiseConnectionChaged();
        }

        /// <summary>
        /// Contains no await, so the flag is cleared and the event raised before the returned task
        /// completes.
        /// </summary>
        public override async Task StopAsync()
        {
            conectado = false;
            RaiseConnectionChaged();
        }

        /// <summary>
        /// Leaves conectado unchanged; only StopAsync clears it.
        /// </summary>
        public override void Desconectar()
        {
        }

        public override Task<bool> CheckEnabled()
        {
            // Bluetooth always counts as enabled in the simulator.
            return Task.Run(() => true);
        }

        public override Task<ListarScannersResult> ListarScannersAsync(Result<IList<IScanner>> Scanners)
        {
            throw new NotImplementedException();
        }

        public override void CancelarListarScanners()
        {
            throw new NotImplementedException();
        }

        public override Task<ParearScannerResult> ParearAsync(IScanner Scanner)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The simulated service always reports itself as running.
        /// </summary>
        public override bool Running => true;
        
        protected override void EnviarComando(string Comando)
        {
            // The reply therefore reaches OnComandoRecebido on a pool thread after this method
            // returns, and any exception in a handler stays in the task, which nobody observes.
            Task.Run(() =>
                         {
                             logger.Debug("Comando recebido no simulador: {0}", Comando);
                             string command;
                             string args = null;
                             // Only the first '=' splits, so arguments may contain '='.
                             // "Sistema_Set=0102" gives command "Sistema_Set" and args "0102";
                             // "Ping" gives args null.
                             var index = Comando.IndexOf('=');
                             if (index > -1)
                             {
                                 command = Comando.Substring(0, index);
                                 args = Comando.Substring(index + 1);
                             }
                             else
                             {
                                 command = Comando;
                             }
                             commandHandlers[command](args);
                         });
        }

        protected override void EnviarComando(string Comando, string Dados)
        {
            // Reuses the same parsing path, e.g. ("CfgLeituraAll", "01") becomes
            // "CfgLeituraAll=01".
            EnviarComando(Comando + "=" + Dados);
        }

        protected override void EnviarComando(string Comando, byte[] Dados)
        {
            throw new NotImplementedException();
        }

        public override bool NaoConectar
        {
            // Always false, and the setter discards the value.
            get => false;

            set
            {
            }
        }

        // o serviço está conectado quando alguma comunicação bluetooth já tiver sido iniciada
        public override bool BluetoothConectado => conectado;

        /// <summary>
        /// Public so that other code holding this instance can post replies; Args may be null, as
        /// for MainAPP_Started.
        /// </summary>
        public void ComandoRecebido(string Comando, string Args)
        {
            OnComandoRecebido(Comando, Args, null);
        }

        public void ComandoBinRecebido(string Comando, ByteBuffer Dados)
        {
            // Binary replies carry an empty string as arguments and the payload in the buffer.
            OnComandoRecebido(Comando, string.Empty, Dados);
        }

        private void PingHandler(string obj)
        {

            // Answers every ping with OK, whatever it carries.
            ComandoRecebido(BluetoothCommands.PingNormal, "OK");
        }

        private void VersaoHandler(string obj)
        {
            var version = FirmwareVersion.VersaoSimulador;

            // Major, minor and revision are each formatted by ToHexString(2) and joined in that
            // order, followed by a fixed suffix.
            var dados = version.Maior.ToHexString(2) + version.Menor.ToHexString(2) + version.Revisao.ToHexString(2) + "011305";
            ComandoRecebido(BluetoothCommands.Versao, dados);
        }

        private void ScannerIDHandler(string obj)
        {
            // A fixed identifier, whatever the request carries.
            ComandoRecebido(BluetoothCommands.ScannerID, "0004D200");
        }

        private void BlocoVerificarHandler(string obj)
        {
            // A fixed reply; the argument is ignored.
            ComandoRecebido(BluetoothCommands.BlocoVerificar, "LLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLL");
        }

        /// <summary>
        /// The simulator holds no key to check a code against, so it refuses every code as the scanner refuses an
        /// invalid one.
        /// </summary>
        private void BlocoLiberarHandler(string obj)
        {
            ComandoRecebido("Bloco_Liberar", "Erro_02");
        }

        /// <summary>
        /// The simulated scanner has no hardware to fail, so its self-test passes.
        /// </summary>
        private void AutoTesteHandler(string obj)
        {
            ComandoRecebido("AutoTeste", "OK");
        }

        private void LicencaDataCheckHandler(string obj)
        {
            // The expiry is always one year after the current date from DateProvider, so the
            // simulated license never appears expired.
            var data = DateProvider.Now.AddYears(1);
            // Echoes the request arguments first (a null argument adds nothing to the
            // concatenation), then a fixed field, the month and the year minus 2000, then a fixed
            // tail.
            var resp = obj + "0A" + data.Month.ToHexString(2) + (data.Year - 2000).ToHexString(2) + "80000100";
            ComandoRecebido(BluetoothCommands.LicencaDataCheck, resp);
        }

        private void LicencaUpdateHandler(string obj)
        {
            ComandoRecebido(BluetoothCommands.LicencaUpdate, "OK");
        }

        /// <summary>
        /// Starts at 0, so the first session answers "00000001"; "X8" pads to eight uppercase hex
        /// digits, e.g. session 255 becomes "000000FF".
        /// </summary>
        private uint sessaoRTC;

        /// <summary>
        /// Opens a clock synchronisation session and answers its number in hex; the update that
        /// follows it is accepted.
        /// </summary>
        private void RTCSincStartHandler(string obj)
        {
            ComandoRecebido("RTC_Sinc_Start", (++sessaoRTC).ToString("X8"));
        }

        private void RTCSincUpdateHandler(string obj)
        {
            // Accepts any update without checking that a session was started.
            ComandoRecebido("RTC_Sinc_Update", "OK");
        }

        private void ArquivoInterromperHandler(string obj)
        {
            // The follow-up message is sent with null arguments.
            ComandoRecebido(BluetoothCommands.ArquivoInterromper, "OK");
            //envia o MainAPP_Started após interromper o arquivo
            ComandoRecebido(BluetoothCommands.MainAPP_Started, null);
        }

        private void SistemaSetHandler(string args)
        {
            // Choosing a system locks the gateway simulation again, so the next Conectar and
            // Ajuste go through the firewall.
            if (firewall != null)
                firewall.Desbloqueado = false;

            // When Bluetooth is being simulated in debug mode, any code other than the two
            // supported systems is rewritten to the Marelli one, so the Erro_02 branch is never
            // reached there.
            if (Aplicativo.Instance.DebugMode && DebugOptions.SimularBluetooth)
            {
                if (args != DadosScanner.GetCodigoSistema("Sist_Volks_BRAROTIA_EDC07_6Cil")
                    && args != DadosScanner.GetCodigoSistema("Sist_Fiat_Marelli7GF"))
                    args = DadosScanner.GetCodigoSistema("Sist_Fiat_Marelli7GF");
            }

            // An existing system that is not connected may be replaced; only a connected one
            // blocks the change.
            if (sistemaSetado != null && sistemaSetado.Conectado)
            {
                // já tem sistema setado e conectado.
                ComandoRecebido(BluetoothCommands.SistemaSet, "Erro_01");
                return;
            }

            if (args == DadosScanner.GetCodigoSistema("Sist_Volks_BRAROTIA_EDC07_6Cil"))
            {
                sistemaSetado = new Sistema_Volks_BRAROTIA_EDC07_6Cil(this);
                ComandoRecebido(BluetoothCommands.SistemaSet, "OK");
            }
            else if (args == DadosScanner.GetCodigoSistema("Sist_Fiat_Marelli7GF"))
            {
                // If the constructor throws, sistemaSetado keeps its previous value and no reply
                // at all is sent, only a log entry.
                try
                {
                    sistemaSetado = new Sistema_Fiat_Marelli7GF(this);
                    ComandoRecebido(BluetoothCommands.SistemaSet, "OK");
                }
                catch (Exception e)
                {
                    logger.Error(e);
                }
            }
            else
            {
                // sistema desconhecido.
                ComandoRecebido(BluetoothCommands.SistemaSet, "Erro_02");
            }
        }

        /// <summary>
        /// Erro_01 means no system has been set and Erro_02 means it is already connected; on the
        /// other paths this handler sends no reply itself.
        /// </summary>
        private void ConectarHandler(string obj)
        {
            if (sistemaSetado == null)
            {
                ComandoRecebido(BluetoothCommands.Conectar, "Erro_01");
                return;
            }

            if (sistemaSetado.Conectado)
            {
                ComandoRecebido(BluetoothCommands.Conectar, "Erro_02");
                return;
            }

            // While the firewall exists and is locked, it receives the system and handles the
            // connection instead of the system.
            if (firewall != null && !firewall.Desbloqueado)
                firewall.Conectar(sistemaSetado);
            else
                sistemaSetado.Conectar();
        }

        private void ListarLeiturasHandler(string obj)
        {
            // The same guard appears in the other per-system handlers: Erro_01 unless a system is
            // set and connected; past it, the system produces the answer.
            if (sistemaSetado == null || !sistemaSetado.Conectado)
            {
                ComandoRecebido(BluetoothCommands.ListarLeituras, "Erro_01");
                return;
            }

            sistemaSetado.ListarLeituras();
        }

        private void CfgLeiguraHandler(string args)
        {
            if (sistemaSetado == null || !sistemaSetado.Conectado)
            {
                ComandoRecebido(BluetoothCommands.CfgLeitura, "Erro_01");
                return;
            }

            // The first four characters are the address in hex and the fifth is skipped. For
            // "00A1-01" the address is 0x00A1 = 161 and the mode value is 1, cast to
            // ModoCfgLeitura.
            var hexAddress = Convert.ToInt32(args.Substring(0, 4), 16);
            var leitura = (ModoCfgLeitura) Convert.ToInt32(args.Substring(5), 16);
            sistemaSetado.CfgLeitura(hexAddress, leitura);
        }

        private void CfgLeituraAllHandler(string args)
        {
            if (sistemaSetado == null || !sistemaSetado.Conectado)
            {
                ComandoRecebido(BluetoothCommands.CfgLeituraAll, "Erro_01");
                return;
            }

            // Only the exact text "01" enables; anything else, null included, disables all
            // readings.
            var leituraHabilitada = args == "01";
            sistemaSetado.CfgLeituraAll(leituraHabilitada);
        }

        private void DesconectarHandler(string obj)
        {
            // Replies OK even when no system was ever set; the system object is kept for a later
            // Conectar.
            if (sistemaSetado != null)
                sistemaSetado.Desconectar();

            ComandoRecebido(BluetoothCommands.Desconectar, "OK");
        }

        private void ListarFalhasHandler(string obj)
        {
            if (sistemaSetado == null || !sistemaSetado.Conectado)
            {
                ComandoRecebido(BluetoothCommands.ListarFalhas, "Erro_01");
                return;
            }

            sistemaSetado.ListarFalhas();
        }

        private void ListarAtuadoresHandler(string obj)
        {
            if (sistemaSetado == null || !sistemaSetado.Conectado)
            {
                ComandoRecebido(BluetoothCommands.ListarAtuadores, "Erro_01");
                return;
            }

            sistemaSetado.ListarAtuadores();
        }

        private void EraseHandler(string obj)
        {
            if (sistemaSetado == null || !sistemaSetado.Conectado)
            {
                ComandoRecebido("Erase", "Erro_01");
                return;
            }

            sistemaSetado.Erase();
        }

        private void ListarCodECUHandler(string obj)
        {
            if (sistemaSetado == null || !sistemaSetado.Conectado)
            {
                ComandoRecebido("Listar_Cod_ECU", "Erro_01");
                return;
            }

            sistemaSetado.ListarCodECU();
        }

        private void ListarAjustesHandler(string obj)
        {
            if (sistemaSetado == null || !sistemaSetado.Conectado)
            {
                ComandoRecebido(BluetoothCommands.ListarAjustes, "Erro_01");
                return;
            }

            sistemaSetado.ListarAjustes();
        }

        private void AjusteIniciarHandler(string args)
        {
            if (sistemaSetado == null || !sistemaSetado.Conectado)
            {
                ComandoRecebido(BluetoothCommands.AjusteIniciar, "Erro_01");
                return;
            }

            // The whole argument is one hex number, e.g. "0A" gives adjustment 10.
            var id = Convert.ToInt32(args, 16);
            sistemaSetado.AjusteIniciar(id);
        }

        private void CfgAtuadorHandler(string args)
        {
            if (sistemaSetado == null || !sistemaSetado.Conectado)
            {
                ComandoRecebido(BluetoothCommands.CfgAtuador, "Erro_01");
                return;
            }

            // Four hex characters of id, then the rest must be exactly "01" to activate: "001201"
            // gives id 18 switched on, "001200" gives id 18 switched off.
            var id = Convert.ToInt32(args.Substring(0, 4), 16);
            var ativar = args.Substring(4) == "01";

            sistemaSetado.CfgAtuador(id, ativar);
        }

        private void AjusteHandler(string obj)
        {
            // Not guarded by Conectado; the raw arguments go to the locked firewall or else to the
            // system, and with neither present the command is dropped without a reply.
            if (firewall != null && !firewall.Desbloqueado)
                firewall.Ajuste(obj);
            else
                if (sistemaSetado != null)
                    sistemaSetado.Ajuste(obj);
        }

        private void AjusteCancelarHandler(string obj)
        {
            // Unlike Ajuste, this answers Erro_01 when neither the firewall nor a system can take
            // the cancellation.
            if (firewall != null && !firewall.Desbloqueado)
                firewall.AjusteCancelar();
            else
                if (sistemaSetado != null)
                    sistemaSetado.AjusteCancelar();
                else
                    ComandoRecebido(BluetoothCommands.AjusteCancelar, "Erro_01");
        }

        private void PromiscuoConectarHandler(string Comando)
        {
            // Does not check Conectado; with no system set the command is ignored and nothing is
            // answered.
            if (sistemaSetado != null)
                sistemaSetado.PromiscuoConectar();
        }

        private void PromiscuoSetHandler(string Comando)
        {
            // The parameter holds the command's arguments, which are passed on unchanged.
            if (sistemaSetado != null)
                sistemaSetado.PromiscuoSet(Comando);
        }
    }
}
