/*
 * Feeds a scripted stream of readings into bt.ComandoRecebido across two screens. Iniciar sends a
 * fixed configuration list and starts a 100 ms timer, whose ticks send live values for the first
 * screen. Continuar there raises a message box, and any reply starts a message phase of 101 ticks
 * at 10 ms. The timer then switches to the second screen: it first sends configuration for ids
 * 0x0101 to 0x0196, one per tick, and then cycles live readings through 0x0100 to 0x0196.
 * Timer_Elapsed runs on a thread-pool thread and shares every field with EfetuaAjuste.
 */
using System.Timers;
using Raven.ScannerDiesel.Core.Kernel;

namespace Raven.ScannerDiesel.Core.Simulador.Ajustes {
    using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
    /// <summary>
    /// Tela de teste, verifica o envio das leituras requisitos iniciais 
    /// pela primeira vez para atualizar os cabeçalhos.
    /// </summary>
    [AjusteDebug("Teste Leituras Requisitos")]
    public class TesteTelaLeiturasRequisitosIniciais : AjusteSimulacao
    {
	    /// <summary>
	    /// Counts ticks and also supplies the values sent. On the first screen it counts ticks, in
	    /// the message phase it counts to 101, and on the second screen it counts full id cycles.
	    /// </summary>
	    private int valor;
	    private readonly Timer timer;
	    /// <summary>
	    /// Set when the message phase ends and cleared by Iniciar. It selects which branch
	    /// Timer_Elapsed runs and makes Continuar reply OK.
	    /// </summary>
	    private bool segundaTela;
	    /// <summary>
	    /// True while the timed message is shown; during it, Timer_Elapsed only counts ticks.
	    /// </summary>
	    private bool msgView;
	    /// <summary>
	    /// Offset from idInicial of the reading sent on the current second-screen tick. It cycles
	    /// from 0 to 150.
	    /// </summary>
	    private int contadorId;
	    /// <summary>
	    /// True during the first pass of the second screen, when ticks send CfgLt configuration
	    /// instead of Lt values. It is cleared when contadorId wraps.
	    /// </summary>
	    private bool enviaTela;
	    private const int idInicial = 256;

        /// <summary>
        /// Construtor da classe. Inicia o timer.
        /// </summary>
	    public TesteTelaLeiturasRequisitosIniciais()
        {
	        timer = new Timer(1);				// Inicia o timer com tempo de 1 milissegundo
	        timer.Elapsed += Timer_Elapsed;	// Trigger para função do evento do timer
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e) {
	        Dados d = Dados.DadosScanner;	

	        if (msgView) {
		        valor++;
		        // valor was reset to 0 in EfetuaAjuste, so the 101st tick ends the message. The
		        // timer keeps its 10 ms interval for the second screen.
		        if (valor > 100) {
			        msgView = false;
			        segundaTela = true;
			        bt.ComandoRecebido("Ajuste", "MsgView_End");
			        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Ini_0088_1");
			        // Restarts the value counter for the second screen. contadorId is not touched
			        // here.
			        valor = 0;
		        }
		        else {
			        return;
		        }
	        }
	        
	        if (!segundaTela) {
		        valor++;
		        // Each of the six readings adds valor to a fixed base. At valor 1 they carry 1,
		        // 801, 35, 21, 101 and -199.
		        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_000101" + d.EnumUnidades["Unit_Rpm"].ToHexString(2) + valor.ToHexString(8));

		        bt.ComandoRecebido("Ajuste","[LeiturasRequisitosIniciais]Lt_000202" + d.EnumUnidades["Unit_V"].ToHexString(2) + (800 + valor).ToHexString(8));

		        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_000301" + d.EnumUnidades["Unit_Grau"].ToHexString(2) + (34 + valor).ToHexString(8));

		        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_000400" + d.EnumUnidades["Unit_Porcento"].ToHexString(2) + (20 + valor).ToHexString(8));

		        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_000501" + d.EnumUnidades["Unit_Porcento"].ToHexString(2) + (100 + valor).ToHexString(8));

		        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_000601" + d.EnumUnidades["Unit_Grau"].ToHexString(2) + (-200 + valor).ToHexString(8));

                // Chooses state values by the last digit of valor: 6 to 9 take this branch and 0
                // to 5 the else branch. For example, valor 17 comes here and valor 23 goes to the
                // else branch. From valor 106 on, this branch also sends the Estado_TempAbaixo
                // reading.
                if (valor % 10 > 5) {
			        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_120000" + d.EnumUnidades["Unit_Estado"].ToHexString(2) + "00000001");
			        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_120100" + d.EnumUnidades["Unit_Estado"].ToHexString(2) + "00000033");
			        if (valor > 99) {
				        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_120200" + d.EnumUnidades["Unit_Estado"].ToHexString(2) + d.EnumEstados["Estado_TempAbaixo"].ToHexString(8));
				        return;
			        }
		        }
		        else {
			        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_120000" + d.EnumUnidades["Unit_Estado"].ToHexString(2) + "00000002");
			        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_120100" + d.EnumUnidades["Unit_Estado"].ToHexString(2) + "00000034");
			        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_120200" + d.EnumUnidades["Unit_Estado"].ToHexString(2) + "00000001");
			        return;
		        }
	        }
	        else {
		        // contadorId climbs from 1 to 150 by increments. On the tick after it reaches 150
		        // it wraps to 0 and valor advances, so one cycle is 151 ticks covering offsets 0
		        // to 150.
		        if (this.contadorId < 150) {
			        this.contadorId++;
		        }
		        else {
			        this.valor++;
			        this.contadorId = 0;
			        // FimListar closes the configuration pass. Because enviaTela is cleared
			        // afterwards, it is sent only on the first wrap.
			        if (enviaTela) {
				        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]FimListar");
			        }

			        enviaTela = false;
		        }
		        
		        if (this.enviaTela) {
			        // For example, contadorId 150 gives id 256 + 150 = 406, written with
			        // ToHexString(4).
			        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_" + (idInicial + this.contadorId).ToHexString(4) + "0000000000000003E8" + d.EnumUnidades["Unit_Rpm"].ToHexString(2));
		        }
		        else {
			        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_" + (idInicial + this.contadorId).ToHexString( 4) + "00" + d.EnumUnidades["Unit_Rpm"].ToHexString(2) + this.valor.ToHexString(8));
		        }

		        // Sent on every pass through contadorId 5, in both configuration and value passes.
		        if (this.contadorId == 5) {
			        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_603A04800000017FFFFFFE" + d.EnumUnidades["Unit_Revol"].ToHexString(2));
		        }

		        if (this.contadorId == 20) {
			        if (this.enviaTela) {
				        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_3BA6000000"+d.EnumEstados["Estado_alarmOleo4"].ToHexString(4) + "00000000" + d.EnumUnidades["Unit_Estado"].ToHexString(2));
			        }
			        else {
				        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_3BA600" + d.EnumUnidades["Unit_Estado"].ToHexString(2) + d.EnumEstados["Estado_alarmOleo4"].ToHexString(8));
			        }
		        }

		        // In the configuration pass this tick sends only the extra CfgLt and returns. In
		        // value passes it sends FimListar once per cycle, then a state reading chosen by
		        // valor. A last digit of 0 to 5 sends Estado_Presente, while 6 to 9 send
		        // Estado_TempAbaixo only once valor exceeds 10, so valor 6 to 9 send nothing here.
		        if (this.contadorId == 50) {
			        if (this.enviaTela) {
				        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_120A000000000A00000000" + d.EnumUnidades["Unit_Estado"].ToHexString(2));
				        return;
			        }

			        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]FimListar");
                    
			        if (valor % 10 > 5) {
				        if (valor > 10) {
					        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_120A00"+ d.EnumUnidades["Unit_Estado"].ToHexString(2) + d.EnumEstados["Estado_TempAbaixo"].ToHexString(8));
					        return;
				        }
			        }
			        else {
				        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_120A00" + d.EnumUnidades["Unit_Estado"].ToHexString(2) + d.EnumEstados["Estado_Presente"].ToHexString(8));
			        }
		        }
	        }
	    }

        /// <summary>
        /// Inicia o ajuste.
        /// </summary>
	    public override void Iniciar() {
		    // Resets all tick state, so a restart begins on the first screen and later runs a
		    // fresh configuration pass.
		    valor = 0;

		    this.contadorId = 0;
		    Dados d = Dados.DadosScanner;
		    this.segundaTela = false;
		    this.enviaTela = true;
		    this.msgView = false;

		    bt.ComandoRecebido("Ajuste_Iniciar", "OK");
		    bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Ini_0002_1");

		    bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_00010000000000000003E8" + d.EnumUnidades["Unit_Rpm"].ToHexString(2));
		    bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_000202000003E87FFFFFFF" + d.EnumUnidades["Unit_V"].ToHexString(2));
		    bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_0003018000000000000000" + d.EnumUnidades["Unit_Grau"].ToHexString(2));
		    bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_0004000000001400000014" + d.EnumUnidades["Unit_Porcento"].ToHexString(2));
             bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_000501800000007FFFFFFF" + d.EnumUnidades["Unit_Porcento"].ToHexString(2));
             bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_010000800000017FFFFFFF" + d.EnumUnidades["Unit_Revol"].ToHexString(2));
		    bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_1200000000000100000000" + d.EnumUnidades["Unit_Estado"].ToHexString(2));
		    bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_1201000000003300000000" + d.EnumUnidades["Unit_Estado"].ToHexString(2));
		    bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_1202000000000A00000000" + d.EnumUnidades["Unit_Estado"].ToHexString(2));
		    bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_3BA6000000"+d.EnumEstados["Estado_alarmOleo4"].ToHexString(4) + "00000000" + d.EnumUnidades["Unit_Estado"].ToHexString(2));
		    bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_603A04800000017FFFFFFE" + d.EnumUnidades["Unit_Revol"].ToHexString(2));
		    bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_000601FFFFFFD0FFFFFFFE" + d.EnumUnidades["Unit_Grau"].ToHexString(2));
		    
		    bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]FimListar");
		    bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]FimListar");
		    
		    // The first-screen ticks never update these two ids, so one value each is sent here.
		    bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_3BA600" + d.EnumUnidades["Unit_Estado"].ToHexString(2) + d.EnumEstados["Estado_alarmOleo4"].ToHexString(8));
		    bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_603A04" + d.EnumUnidades["Unit_Revol"].ToHexString(2) + "00000123");
		    
		    this.timer.Interval = 100;
		    this.timer.Start();									// Inicia o timer após todos os envios sairem para a tela, garante que não atrapalhe a tela para enviar este comando
	    }

        /// <summary>
        /// Recebe os comandos do Scanner3.
        /// </summary>
        /// <param name="Args">Comando recebido.</param>
	    public override bool EfetuaAjuste(string Args)
        {
		    // Every command, recognized or not, stops the feed. Only a message box reply restarts
		    // it.
		    this.timer.Stop();		// parada para resetar e não entrar em loop
		    if (Args.StartsWith("[LeiturasRequisitosIniciais]_Continuar")) {
			    // After the message phase, Continuar finishes with OK. Before it, Continuar asks
			    // with MsgBox_0001 and leaves the timer stopped until the reply.
			    if (this.segundaTela) {
				    bt.ComandoRecebido("Ajuste", "OK");
				    return true;
			    }
			    bt.ComandoRecebido("Ajuste", "MsgBox_0001");
		    }
		    else if (Args.StartsWith("[LeiturasRequisitosIniciais]_Cancelar")) {
			    bt.ComandoRecebido("Ajuste", "Cancelado");
			    return true;
		    }
		    else if (Args == "MsgBox_OK" || Args == "MsgBox_SIM" || Args == "MsgBox_NAO") {
			    // Starts the message phase: valor counts ticks from 0, and Timer_Elapsed moves to
			    // the second screen after 101 of them.
			    this.valor = 0;
			    bt.ComandoRecebido("Ajuste", "MsgView_0001");
			    this.msgView = true;
			    this.timer.Interval = 10;
			    this.timer.Start();
		    }

		    return false;
	    }
    }
}
