/*
 * Simulates the command side of a diagnostic link for one vehicle system. Subclasses register
 * readings, faults, actuators, ECU codes and adjustments, and each public command answers through
 * bt.ComandoRecebido with a command name and a text payload. List replies share one shape: a count
 * at width 2, a tilde, then the entries. Active readings are driven by a 200 ms timer that pushes
 * each one's next value. Readings and adjustments exclude each other: configuring readings is
 * refused while an adjustment runs, and starting an adjustment is refused while any reading is
 * active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using static Raven.ScannerDiesel.Core.Kernel.Dados;

namespace Raven.ScannerDiesel.Core.Simulador
{
    public abstract class SistemaBase
    {
        protected virtual bool TemLeituras { get => false; }
        protected virtual bool TemCodECU { get => false; }
        protected virtual bool TemAtuadores { get => false; }
        protected virtual bool TemAjustes { get => false; }
        protected virtual bool TemFalhas { get => false; }
        /// <summary>
        /// The same link is handed to every reading and debug adjustment, and every reply in this
        /// class goes through it.
        /// </summary>
        protected SimuladorBluetooth bt { get; private set; }
        public bool ModoPromiscuo { get; private set; }
        public bool Conectado { get; private set; }
        /// <summary>
        /// Cached text of LeiturasDisponiveis; null means it must be rebuilt, which
        /// AdicionarLeitura forces.
        /// </summary>
        private string _leiturasDisponiveis = null;
        private Dictionary<int, LeituraSimulacao> leituras = new Dictionary<int, LeituraSimulacao>();
        private List<FalhaSimulacao> falhas = new List<FalhaSimulacao>();
        private List<AtuadorSimulacao> atuadores = new List<AtuadorSimulacao>();
        private List<string> codEcu = new List<string>();
        private List<AjusteSimulacao> ajustes = new List<AjusteSimulacao>();
        /// <summary>
        /// Set by Erase and cleared by the next ListarFalhas, so only one listing after an erase
        /// reports no faults.
        /// </summary>
        private bool falhasDeletadas = false;
        /// <summary>
        /// The adjustment in progress, or null; while it is set, reading configuration is refused.
        /// </summary>
        private AjusteSimulacao ajusteAtual = null;
        private Timer timerLeitura;
        /// <summary>
        /// Counts CfgLeitura calls that got past the lookup, to inject a simulated communication
        /// failure.
        /// </summary>
        private int count;

        protected SistemaBase(SimuladorBluetooth bt)
        {
            this.bt = bt;
            // A System.Timers.Timer starts disabled and raises Elapsed on a pool thread;
            // CfgLeitura turns it on only while some reading is active.
            timerLeitura = new Timer(200);
            timerLeitura.Elapsed += timerLeitura_Elapsed;
            AdicionarAjustesDebug();
        }

        /// <summary>
        /// Every simulated system also offers the [AjusteDebug] scripts of Simulador/Ajustes. Each
        /// gets the link and the id of its EnumAjuste, or else the next free adjustment id; in
        /// debug mode its name becomes the adjustment's description.
        /// </summary>
        private void AdicionarAjustesDebug()
        {
            // New ids continue after the largest known adjustment id, and ordering by type name
            // keeps the order, and so the assigned ids, stable.
            var proximoId = DadosScanner.EnumAjustes.Values.Max();
            var descricoes = new Dictionary<string, string>();
            foreach (var tipo in typeof(SistemaBase).Assembly.GetTypes().Where(t => t.IsDefined(typeof(Ajustes.AjusteDebugAttribute), false)).OrderBy(t => t.Name))
            {
                var atributo = (Ajustes.AjusteDebugAttribute)tipo.GetCustomAttributes(typeof(Ajustes.AjusteDebugAttribute), false)[0];
                var ajuste = (AjusteSimulacao)Activator.CreateInstance(tipo);
                ajuste.bt = bt;
                ajuste.Identificador = atributo.EnumAjuste != null ? DadosScanner.EnumAjustes[atributo.EnumAjuste] : ++proximoId;
                descricoes[DadosScanner.GetDescricaoAjuste(ajuste.Identificador)] = atributo.Nome;
                AdicionarAjuste(ajuste);
            }
            if (Aplicativo.Instance.DebugMode)
                Aplicativo.Instance.GetService<Services.IStringsService>().SetOverride(descricoes);
        }

        public string Recursos
        {
            get
            {
                // Five flags in a fixed order: readings, ECU codes, actuators, adjustments,
                // faults. The base class reports "00000", and a subclass overriding only
                // TemLeituras and TemFalhas gives "10001".
                return (TemLeituras ? "1" : "0") +
                       (TemCodECU ? "1" : "0") +
                       (TemAtuadores ? "1" : "0") +
                       (TemAjustes ? "1" : "0") +
                       (TemFalhas ? "1" : "0");
            }
        }
        
        protected void AdicionarLeitura(LeituraSimulacao Leitura)
        {
            // Dictionary.Add throws on a duplicate key, so each reading id can be registered only
            // once.
            leituras.Add(Leitura.Identificador, Leitura);
            _leiturasDisponiveis = null;
        }

        protected void AdicionarFalha(string Codigo, string Sintoma, TipoFalha Tipo)
        {
            falhas.Add(new FalhaSimulacao(Codigo, Sintoma, Tipo));
        }

        protected void AdicionarFalha(string Codigo, TipoFalha Tipo)
        {
            falhas.Add(new FalhaSimulacao(Codigo, Tipo));
        }

        protected void AdicionarAtuador(string Identificador, int Modo)
        {
            AdicionarAtuador(DadosScanner.EnumAtuadores[Identificador], Modo);
        }

        protected void AdicionarAtuador(int Identificador, int Modo)
        {
            atuadores.Add(new AtuadorSimulacao(Identificador, Modo));
        }

        protected void AdicionarCodECU(string Identificacao, string Texto)
        {
            int i;
            if (DadosScanner.EnumCodigoECU.TryGetValue(Identificacao, out i))
            {
                // A known ECU code name is replaced by its number at width 4; an unknown one is
                // stored as given, and the entry becomes "id#text~".
                Identificacao = i.ToHexString(4);
            }
            codEcu.Add(Identificacao + "#" + Texto + "~");
        }

        protected void AdicionarAjuste(AjusteSimulacao ajuste)
        {
            ajustes.Add(ajuste);
        }

        public string LeiturasDisponiveis
        {
            get
            {
                // Each reading contributes its id, decimals, minimum, maximum and unit at widths
                // 4, 2, 8, 8 and 2, then a tilde, all after the count and its own tilde.
                if (_leiturasDisponiveis == null)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(leituras.Count.ToHexString(2)).Append("~");
                    foreach (var leitura in leituras)
                    {
                        sb.Append(leitura.Value.Identificador.ToHexString(4));
                        sb.Append(leitura.Value.CasasDecimais.ToHexString(2));
                        sb.Append(leitura.Value.ValorMinimo.ToHexString(8));
                        sb.Append(leitura.Value.ValorMaximo.ToHexString(8));
                        sb.Append(leitura.Value.Unidade.ToHexString(2));
                        sb.Append("~");
                    }
                    _leiturasDisponiveis = sb.ToString();
                }
                return _leiturasDisponiveis;
            }
        }

        #region Base Commands

        public async void Conectar()
        {
            // Simula um stream de comandos sendo enviado
            bt.ComandoRecebido("URC", "Waiting");
            // Two "Waiting" notices a second apart come before the OK, so the caller sees about
            // two seconds of link setup. As an async void method, it cannot be awaited by the
            // caller.
            await Task.Delay(1000);
            bt.ComandoRecebido("URC", "Waiting");
            await Task.Delay(1000);

            ModoPromiscuo = false;
            Conectado = true;
            bt.ComandoRecebido("Conectar", "OK_" + Recursos);
        }

        public void Desconectar()
        {
            Conectado = false;
            timerLeitura.Stop();
            foreach(var l in leituras)
            {
                l.Value.Desativar();
            }
            // The field is cleared before Resetar runs, so no adjustment counts as in progress
            // during the reset.
            var a = ajusteAtual;
            ajusteAtual = null;
            a?.Resetar();
        }

        public void ListarLeituras()
        {
            bt.ComandoRecebido("Listar_Leituras", LeiturasDisponiveis);
        }

        public void CfgLeitura(int Identificador, ModoCfgLeitura Modo)
        {
            // Erro_02 is given both while an adjustment is in progress and for an unknown id; the
            // failure counter is untouched in both cases.
            if (ajusteAtual != null)
            {
                bt.ComandoRecebido("CfgLeitura", "Erro_02");
                return;
            }
            LeituraSimulacao leitura;
            if (!leituras.TryGetValue(Identificador, out leitura))
            {
                bt.ComandoRecebido("CfgLeitura", "Erro_02");
                return;
            }
            // The post-increment compares the old value. Ten calls pass with count 0 to 9, and the
            // eleventh sees 10, resets it to 0 and answers Erro_01 without changing the reading or
            // the timer.
            if (count++ == 10)
            {
                count = 0;
                // Simula um possível erro na comunicação
                bt.ComandoRecebido("CfgLeitura", "Erro_01");
                return;
            }
            if (Modo == ModoCfgLeitura.Desativar)
            {
                leitura.Desativar();
            }
            else
            {
                leitura.Ativar(Modo == ModoCfgLeitura.UmaVez, bt);
            }
            bt.ComandoRecebido("CfgLeitura", "OK");
            // Recomputed after every change, so the timer stops once the last reading is
            // deactivated.
            timerLeitura.Enabled = leituras.Any(l => l.Value.Ativa);
        }

        public void CfgLeituraAll(bool Ativar)
        {
            if (ajusteAtual != null)
            {
                bt.ComandoRecebido("CfgLeituraAll", "Erro_02");
                return;
            }
            // Each CfgLeitura call sends its own reply, which may be Erro_01 from the failure
            // counter, before the final CfgLeituraAll OK.
            foreach (var k in leituras)
            {
                CfgLeitura(k.Key, Ativar ? ModoCfgLeitura.Ativar : ModoCfgLeitura.Desativar);
            }
            bt.ComandoRecebido("CfgLeituraAll", "OK");
        }

        void timerLeitura_Elapsed(object sender, ElapsedEventArgs e)
        {
            foreach (var leitura in leituras.Where(l => l.Value.Ativa).Select(l => l.Value))
            {
                leitura.ExecutarLeitura(bt);
            }
        }

        #endregion

        #region Motor

        public void ListarFalhas()
        {
            bt.ComandoRecebido("Listar_Falhas",
                falhasDeletadas ? "00~" : falhas.Aggregate(falhas.Count.ToHexString(2) + "~", (o, n) => o + n.ToString()));
            falhasDeletadas = false;
        }

        #endregion

        #region Diagnosticos

        public void ListarAtuadores()
        {
            bt.ComandoRecebido("Listar_Atuadores",
                atuadores.Aggregate(atuadores.Count.ToHexString(2) + "~", (c, n) => c + n.ToString()));
        }

        public void Erase()
        {
            falhasDeletadas = true;
            bt.ComandoRecebido("Erase", "OK");
        }

        public void ListarCodECU()
        {
            bt.ComandoRecebido("Listar_Cod_ECU", codEcu.Aggregate(codEcu.Count.ToHexString(2) + "~", (o, n) => o + n));
        }

        public void CfgAtuador(int Identificador, bool Ativar)
        {
            // A registered actuator always answers OK; an unknown one answers Erro_03 only when
            // asked to activate, so deactivation always succeeds.
            if (atuadores.Any(a => a.Identificador == Identificador))
            {
                bt.ComandoRecebido("CfgAtuador", "OK");
            }
            else
            {
                bt.ComandoRecebido("CfgAtuador", Ativar ? "Erro_03" : "OK");
            }
        }

        #endregion

        #region Ajustes

        public void ListarAjustes()
        {
            bt.ComandoRecebido("Listar_Ajustes", ajustes.Aggregate(ajustes.Count.ToHexString(2) + "~", (o, n) => o + n.ToString()));
        }

        public void AjusteIniciar(int Identificador)
        {
            // Mirrors the check in CfgLeitura: every reading must be off before an adjustment
            // starts.
            if (leituras.Any(l => l.Value.Ativa))
            {
                bt.ComandoRecebido("Ajuste_Iniciar", "Erro_02");
                return;

            }
            // SingleOrDefault throws if two adjustments share an identifier. On success this
            // method sends no reply itself.
            var ajuste = ajustes.SingleOrDefault(a => a.Identificador == Identificador);
            if (ajuste == null)
            {
                bt.ComandoRecebido("Ajuste_Iniciar", "Erro_03");
                return;
            }
            ajusteAtual = ajuste;
            ajuste.Iniciar();
        }

        public void Ajuste(string args)
        {
            // Requires an adjustment in progress; without one it answers Erro_01. A true result
            // means the adjustment finished.
            if (ajusteAtual == null)
            {
                bt.ComandoRecebido("Ajuste", "Erro_01");
                return;
            }
            if (ajusteAtual.EfetuaAjuste(args))
            {
                ajusteAtual.Resetar();
                ajusteAtual = null;
            }
        }

        public void AjusteCancelar()
        {
            if (ajusteAtual != null)
            {
                // Cancelar runs on the adjustment before it is detached, whereas the finishing
                // path in Ajuste calls Resetar instead.
                ajusteAtual.Cancelar();
                ajusteAtual = null;
                bt.ComandoRecebido("Ajuste_Cancelar", "OK");
            }
            else
            {
                bt.ComandoRecebido("Ajuste_Cancelar", "Erro_01");
            }
        }

        #endregion

        #region PromiscuoMode

        public void PromiscuoConectar()
        {
            // Both flags flip independently. From a normal connection (connected, not
            // promiscuous), one call gives promiscuous and disconnected, and a second call
            // restores it. The ON reply always advertises all five resources.
            ModoPromiscuo = !ModoPromiscuo;
            Conectado = !Conectado;
            bt.ComandoRecebido("Promiscuo_Conectar", ModoPromiscuo ? "ON_11111" : "OFF");
        }

        public void PromiscuoSet(string comando)
        {
            // The command text is ignored and the reply payload is null.
            bt.ComandoRecebido("Promiscuo_Set", null);
        }

        #endregion
    }
}
