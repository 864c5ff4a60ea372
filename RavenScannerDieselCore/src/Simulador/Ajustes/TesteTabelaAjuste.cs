/*
 * Builds a scripted two-table adjustment sequence from fixed strings, running counters and unit
 * IDs read from Dados.DadosScanner, and pushes each piece out through bt.ComandoRecebido. Iniciar
 * resets the shared counters and screen flag, then emits the first table: a Cfg header, 64 Lt rows
 * whose counter field runs from 0 upward, and a closing Fim. EfetuaAjuste reacts to each reply.
 * The first Continuar emits a second, larger table and sets proximaTela; any later Continuar shows
 * a wait bar and arms the timer. Timer_Elapsed closes that wait ten seconds later with
 * BarraAguarde_end and a message box, and a message-box answer or a Cancelar reply ends the run
 * with OK or Cancelado.
 */
using Raven.ScannerDiesel.Core.Kernel;
using System;

namespace Raven.ScannerDiesel.Core.Simulador.Ajustes
{
    using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
    /// <summary>
    /// All progress lives in instance fields: the row counter, the state counter, the screen flag
    /// and the timer. One instance can therefore drive only one run at a time, and calling Iniciar
    /// again is what restarts the sequence from the first table.
    /// </summary>
    [AjusteDebug("Teste tabela ajuste")]
    public class TesteTabelaAjuste:AjusteSimulacao
    {

        /// <summary>
        /// Running counter placed into each counted Lt row via post-increment, so consecutive rows
        /// carry 0, 1, 2 and so on. It is set back to 0 at the start of each table, so the two
        /// tables number their rows independently.
        /// </summary>
        int valor;
        /// <summary>
        /// Screen flag. While false, a Continuar reply sends the second table and then sets it.
        /// Once true, every further Continuar starts the ten-second wait instead. Only Iniciar
        /// clears it again.
        /// </summary>
        bool proximaTela=false;
        /// <summary>
        /// Counter for the rows built with IDUnidadeEstado. EfetuaAjuste sets it to 0x20 (32). The
        /// first of these rows decrements it and the later ones increment it, so the four counted
        /// rows carry 32, 31, 32 and 33, and the field ends at 34.
        /// </summary>
        int estadoValor = 0;

        /// <summary>
        /// One-shot wait timer. It is started only by the second Continuar, and stopped on entry to
        /// every EfetuaAjuste call and inside its own Elapsed handler.
        /// </summary>
        System.Timers.Timer timer=null;

        public TesteTabelaAjuste()
        {
            // System.Timers.Timer is created disabled, so the 1 ms interval never elapses here.
            // EfetuaAjuste sets Interval to 10000 before the only Start call.
            timer = new System.Timers.Timer(1);

            // Subscribing once in the constructor keeps a single handler attached no matter how
            // many times the wait is started.
            timer.Elapsed += Timer_Elapsed;
        }

        /// <summary>
        /// Raised on a thread-pool thread, because no SynchronizingObject is set. The two
        /// ComandoRecebido calls below therefore run off the thread that called EfetuaAjuste.
        /// </summary>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed can still be raised after Stop when the event was already queued. Checking
            // Enabled drops such a late event, for example when a Cancelar reply stopped the timer
            // just as the ten seconds ran out, so the end-of-wait messages are not sent after the
            // run is over.
            if (timer.Enabled)
            {
                // AutoReset defaults to true, so without this Stop the handler would fire again
                // every 10 s and repeat both messages.
                timer.Stop();

                //fim do procedimento
                this.bt.ComandoRecebido("Ajuste", "BarraAguarde_end");

                //Anexa mensagem
                this.bt.ComandoRecebido("Ajuste", "MsgBox_0002");
            }
        }


        /// <summary>
        /// Restarts the procedure. It clears the counters and the screen flag, then sends the start
        /// acknowledgement, the first header and the first table in a fixed order ending with Fim.
        /// Every row is built before returning, so the whole table is pushed synchronously on the
        /// caller's thread.
        /// </summary>
        public override void Iniciar()
        {
            // Every row below reads the Unit_KRev unit ID from this one DadosScanner reference.
            Dados dados = Dados.DadosScanner;

            //Cabeçalho da página
            valor = 0;
            // Clearing the flag makes the next Continuar send the second table again, even if a
            // previous run had already reached the wait step.
            proximaTela = false;
            estadoValor = 0;

            //Envia em cada tela o valor do tick
            this.bt.ComandoRecebido("Ajuste_Iniciar", "OK");

            //Envia dados de cabeçalho mapeados
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Cfg_0013_0082_0083_0084_0085_0086_0087_0088_0089_1");

            // Each first-table row joins the Lt prefix, six characters that step from 000100 to
            // 000800, the Unit_KRev ID through ToHexString(2), the counter through ToHexString(8),
            // and a group suffix from _01 to _08. With eight rows per group and eight groups, the
            // counters run 0 to 63, and this first row takes 0.
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000100" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_01");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000200" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_01");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000300" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_01");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000400" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_01");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000500" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_01");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000600" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_01");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000700" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_01");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000800" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_01");
            // The second group, suffix _02, repeats the same eight six-character codes. The
            // counter continues rather than restarting, so this row gets 8, and each later group
            // starts 8 higher (_03 at 16, _08 at 56).
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000100" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_02");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000200" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_02");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000300" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_02");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000400" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_02");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000500" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_02");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000600" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_02");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000700" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_02");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000800" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_02");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000100" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_03");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000200" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_03");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000300" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_03");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000400" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_03");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000500" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_03");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000600" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_03");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000700" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_03");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000800" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_03");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000100" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_04");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000200" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_04");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000300" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_04");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000400" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_04");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000500" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_04");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000600" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_04");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000700" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_04");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000800" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_04");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000100" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_05");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000200" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_05");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000300" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_05");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000400" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_05");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000500" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_05");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000600" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_05");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000700" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_05");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000800" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_05");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000100" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_06");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000200" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_06");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000300" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_06");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000400" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_06");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000500" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_06");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000600" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_06");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000700" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_06");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000800" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_06");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000100" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_07");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000200" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_07");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000300" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_07");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000400" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_07");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000500" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_07");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000600" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_07");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000700" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_07");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000800" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_07");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000100" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_08");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000200" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_08");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000300" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_08");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000400" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_08");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000500" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_08");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000600" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_08");
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000700" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_08");
            // The last counted row of the first table gets 63, which leaves valor at 64 until
            // EfetuaAjuste resets it.
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_000800" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + (valor++).ToHexString(8) + "_08");


            // Fim follows the last row, so every Lt row is sent before the table is closed.
            this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Fim");
        }

        /// <summary>
        /// Dispatches one reply. The timer is stopped first, so any reply, including Cancelar or a
        /// repeated Continuar, cancels a pending end-of-wait. Args must not be null, because
        /// StartsWith would throw. Returns true only for the three message-box answers and for a
        /// reply starting with Cancelar. Both Continuar branches and any unrecognized reply return
        /// false.
        /// </summary>
        public override bool EfetuaAjuste(string Args)
        {
            //Aguarde
            timer.Stop();

            // This is a prefix match, so a Continuar reply with extra text after it is still
            // accepted.
            if (Args.StartsWith("[TabelaAjuste]_Continuar"))
            {
                
                //Se for a primeira tela
                if (!proximaTela)
                {

                    // The counter restarts at 0 for the second table, independent of the 64 left
                    // over from Iniciar.
                    valor = 0;
                    // 0x20 is 32. The first state row below sends 32.
                    estadoValor = 0x20;

                    // Unit_Rpm, Unit_KRev and IDUnidadeEstado are all read from this one reference
                    // while the second table is built.
                    Dados dados = Dados.DadosScanner;

                    /* CABEÇALHO */
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Cfg_81EE_01C1_01C1_01C3_01C4_01C5_01C6_01C7_01C8_01C9_01CA_01CB_01CC_0");



                    // The first two Unit_Rpm rows take counters 0 and 1. Their suffixes, _0D and
                    // _00, fall outside the _01 to _0A groups used by the bulk of the table.
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010800" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_0D");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010900" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_00");


                    // This row carries a fixed literal in place of the counter, so valor is not
                    // advanced and the next counted row gets 2.
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010002" + dados.EnumUnidades["Unit_KRev"].ToHexString(2) + "7FFFFFFE_01");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010000" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_01");

                    // A second fixed-literal Unit_KRev row, again without touching valor. Only the
                    // counted rows around it advance the counter.
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010104"+ dados.EnumUnidades["Unit_KRev"].ToHexString(2) + "80000001_01");

                    //Nova linha de sistemas ---------- ESTADO
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010200" + dados.IDUnidadeEstado.ToHexString(2) + (estadoValor--).ToHexString(8) + "_01");
                    // The row above passed 32 and left estadoValor at 31. This one passes 31 and
                    // restores it to 32, so the two group-_01 state rows carry 32 and 31.
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010300" + dados.IDUnidadeEstado.ToHexString(2) + (estadoValor++).ToHexString(8) + "_01");


                    // These four rows finish group _01 with counters 3 to 6, leaving valor at 7.
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010400" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_01");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010500" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_01");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010600" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_01");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010700" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_01");
                    // Groups _02 to _0A each send eight Unit_Rpm rows stepping 010000 to 010700.
                    // That is nine groups of eight, or 72 rows, with counters 7 to 78. This first
                    // row takes 7, and _03 starts at 15.
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010000" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_02");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010100" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_02");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010200" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_02");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010300" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_02");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010400" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_02");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010500" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_02");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010600" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_02");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010700" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_02");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010000" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_03");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010100" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_03");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010200" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_03");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010300" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_03");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010400" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_03");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010500" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_03");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010600" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_03");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010700" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_03");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010000" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_04");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010100" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_04");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010200" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_04");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010300" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_04");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010400" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_04");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010500" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_04");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010600" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_04");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010700" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_04");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010000" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_05");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010100" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_05");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010200" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_05");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010300" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_05");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010400" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_05");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010500" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_05");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010600" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_05");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010700" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_05");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010000" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_06");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010100" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_06");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010200" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_06");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010300" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_06");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010400" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_06");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010500" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_06");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010600" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_06");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010700" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_06");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010000" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_07");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010100" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_07");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010200" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_07");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010300" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_07");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010400" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_07");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010500" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_07");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010600" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_07");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010700" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_07");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010000" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_08");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010100" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_08");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010200" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_08");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010300" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_08");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010400" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_08");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010500" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_08");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010600" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_08");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010700" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_08");
                    // Group _09 starts at 7 + 7×8 = 63 and ends at 70.
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010000" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_09");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010100" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_09");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010200" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_09");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010300" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_09");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010400" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_09");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010500" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_09");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010600" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_09");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010700" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_09");
                    // Group _0A, the last counted bulk group, runs 71 to 78, leaving valor at 79.
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010000" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_0A");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010100" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_0A");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010200" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_0A");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010300" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_0A");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010400" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_0A");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010500" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_0A");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010600" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_0A");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_010700" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_0A");


                    //Nova linha de sistemas ---------- ESTADO
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_120000" + dados.IDUnidadeEstado.ToHexString(2) + (estadoValor++).ToHexString(8) + "_0A");
                    // The row above passed 32 and left 33. This one passes 33, so both group-_0A
                    // state rows count upward and estadoValor ends at 34.
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_120100" + dados.IDUnidadeEstado.ToHexString(2) + (estadoValor++).ToHexString(8) + "_0A");
                    

                    // Same six-character code as the row above but in group _01. It carries a
                    // fixed literal, so estadoValor is not changed.
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_120100" + dados.IDUnidadeEstado.ToHexString(2) + "00000A64_01");


                    // The last three counted rows take 79, 80 and 81. The first two share one code
                    // and differ only in their group suffix, _02 and _0C. After these, valor is
                    // 82.
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_264A00" +dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_02");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_264A00" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_0C");
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Lt_002200" + dados.EnumUnidades["Unit_Rpm"].ToHexString(2) + (valor++).ToHexString(8) + "_0C");
                    
                    // Fim is sent before proximaTela is set. If any call in this block throws, the
                    // flag stays false and the next Continuar resends the whole second table.
                    this.bt.ComandoRecebido("Ajuste", "[TabelaAjuste]Fim");

                    //Seta próxima tela como verdadeira
                    proximaTela = true;

                }
                else
                {
                    //Envia primeiro a segunda dll aguarde
                    this.bt.ComandoRecebido("Ajuste", "BarraAguarde_000A");

                    //Aguarde
                    base.IniciarWaitingTimer();

                    // 10000 ms is ten seconds. It is set here on every pass, so the interval is
                    // always ten seconds whenever the timer runs.
                    timer.Interval = 10000;

                    // Because the method stopped the timer on entry, a repeated Continuar restarts
                    // the full ten seconds rather than keeping the earlier deadline.
                    timer.Start();

                }
            }
            
            else if (Args == "MsgBox_OK" || Args == "MsgBox_SIM" || Args == "MsgBox_NAO")
            {

                // OK, SIM and NAO are handled identically: each acknowledges with OK and ends the
                // procedure. The exact string comparison means any other MsgBox reply falls
                // through to false.
                this.bt.ComandoRecebido("Ajuste", "OK");

                //Fim
                return true;
            }
            else if (Args.StartsWith("[TabelaAjuste]_Cancelar"))
            {
                // The timer was already stopped on entry, so a Cancelar during the wait also
                // prevents BarraAguarde_end and the message box from being sent.
                this.bt.ComandoRecebido("Ajuste", "Cancelado");

                return true;
            }

            // Reached by both Continuar branches and by any unrecognized reply. An unrecognized
            // reply has no effect except stopping the timer.
            return false;
        }
    }
}
