/*
 * Sends a 150-reading configuration list, then streams live readings into bt.ComandoRecebido on a
 * 10 ms timer. EnviaConfigLeituras builds the list and starts the timer. Timer_Elapsed then walks
 * contadorId through the ids and advances valor once per pass. Continuar stops the stream and asks
 * with MsgBox_0001_01: SIM resends the whole list and resumes, while NAO ends with OK.
 */
using System.Timers;
using Raven.ScannerDiesel.Core.Kernel;

namespace Raven.ScannerDiesel.Core.Simulador.Ajustes {
    using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
    /// <summary>
    /// Tela de teste, verifica o envio das leituras requisitos iniciais no loop.
    /// </summary>
    [AjusteDebug("Requisitos Iniciais Loop")]
    public class TesteTelaLeiturasRequisitosIniciais2 : AjusteSimulacao
    {
	    private readonly Timer timer;
	    /// <summary>
	    /// Offset added to 256 to form each reading's id. EnviaConfigLeituras leaves it at
	    /// quantidadeLeituras.
	    /// </summary>
	    private int contadorId;
	    private int quantidadeLeituras;
	    private int valor;

        /// <summary>
        /// Construtor da classe. Inicia o timer.
        /// </summary>
	    public TesteTelaLeiturasRequisitosIniciais2()
        {
	        timer = new Timer(1);				// Inicia o timer com tempo de 1 milissegundo
	        timer.Elapsed += Timer_Elapsed;	// Trigger para função do evento do timer
        }
        
        private void Timer_Elapsed(object sender, ElapsedEventArgs e) {
	        Dados d = Dados.DadosScanner;	

	        // Wraps only once contadorId exceeds quantidadeLeituras. With 150, the offsets run
	        // from 0 to 151 and each valor lasts 152 ticks. The first tick after configuration
	        // moves 150 to 151.
	        if (this.contadorId > this.quantidadeLeituras) {
		        this.contadorId = 0;
		        this.valor++;
	        }
	        else { 
		        this.contadorId++;
	        }
	        
	        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_" + (256 + this.contadorId).ToHexString(4) + "00" + d.EnumUnidades["Unit_Rpm"].ToHexString(2) + this.valor.ToHexString(8));
   
            // Runs on every tick. valor with remainder 3 or 4 mod 5 (3, 4, 8, 9, 13 and so on)
            // sends Estado_TempAbaixo, but only above 10. Other values send the 00000001 state, so
            // valor 3, 4, 8 and 9 send no state reading.
            if (valor % 5 > 2) {
		        if (valor > 10) {
			        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_120200" + d.EnumUnidades["Unit_Estado"].ToHexString(2) + d.EnumEstados["Estado_TempAbaixo"].ToHexString(8));
			        return;
		        }
	        }
	        else {
		        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_120200" + d.EnumUnidades["Unit_Estado"].ToHexString(2) + "00000001");
	        }
	    }

        /// <summary>
        /// Inicia o ajuste.
        /// </summary>
	    public override void Iniciar() {
		    // valor is reset only here, so a SIM resend continues counting from where the stream
		    // stopped.
		    valor = 0;
		    // Both the configuration loop and the tick wrap read this count.
		    this.quantidadeLeituras = 150;
		    bt.ComandoRecebido("Ajuste_Iniciar", "OK");

		    this.EnviaConfigLeituras();
	    }

	    private void EnviaConfigLeituras() {
		    this.contadorId = 0;
		    Dados d = Dados.DadosScanner;
		    bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Ini_0001_1");
		    // The post-increment sends offsets 0 to 149, which are ids 0x0100 to 0x0195, and
		    // leaves contadorId at 150. Each extra configuration goes out right after item i, so
		    // they follow items 10, 30, 50 and 100 in that order, whatever the order of the checks
		    // below.
		    for (int i = 0; i < this.quantidadeLeituras; i++) {
			    bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_" + (256 + this.contadorId++).ToHexString(4) + "0000000000000003E8" + d.EnumUnidades["Unit_Rpm"].ToHexString(2));

                if(i == 10) {
			        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_1202000000000A00000000" + d.EnumUnidades["Unit_Estado"].ToHexString(2));
		        }

                if(i == 50) {
			        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_603A04800000017FFFFFFE" + d.EnumUnidades["Unit_Revol"].ToHexString(2));
		        }

                if(i == 30) {
			        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_3BA6000000"+d.EnumEstados["Estado_alarmOleo4"].ToHexString(4) + "00000000" + d.EnumUnidades["Unit_Estado"].ToHexString(2));
		        }

		        if (i == 100) {
			        bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]CfgLt_4484000000"+d.EnumEstados["Estado_OK"].ToHexString(4) + "00000000" + d.EnumUnidades["Unit_Estado"].ToHexString(2));
		        }
            }

		    bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]FimListar");
		    // The timer ticks never send values for these two ids, so one value each is sent here.
		    bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_3BA600" + d.EnumUnidades["Unit_Estado"].ToHexString(2) + d.EnumEstados["Estado_alarmOleo4"].ToHexString(8));
		    bt.ComandoRecebido("Ajuste", "[LeiturasRequisitosIniciais]Lt_603A04" + d.EnumUnidades["Unit_Revol"].ToHexString(2) + "00000123");
		    
		    this.timer.Interval = 10;
			this.timer.Start();// Inicia o timer após todos os envios sairem para a tela, garante que não atrapalhe a tela para enviar este comando
	    }

        /// <summary>
        /// Recebe os comandos do Scanner3.
        /// </summary>
        /// <param name="Args">Comando recebido.</param>
	    public override bool EfetuaAjuste(string Args)
        {
		    // Any command stops the stream. It resumes only through SIM, which reruns
		    // EnviaConfigLeituras.
		    this.timer.Stop();		// parada para resetar e não entrar em loop
		    if (Args.StartsWith("[LeiturasRequisitosIniciais]_Continuar")) {
			    bt.ComandoRecebido("Ajuste", "MsgBox_0001_01");
		    }
		    else if (Args.StartsWith("[LeiturasRequisitosIniciais]_Cancelar")) {
			    bt.ComandoRecebido("Ajuste", "Cancelado");
			    return true;
		    }
		    else if (Args == "MsgBox_NAO") {
			    bt.ComandoRecebido("Ajuste", "OK");
			    return true;
		    }
		    else if (Args == "MsgBox_SIM") {
			    this.EnviaConfigLeituras();
		    }

		    return false;
	    }
    }
}
