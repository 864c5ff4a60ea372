/*
 * Sets up a simulated ECU on SistemaBase: its constructor registers 35 readings, two present
 * faults, eight identification strings and fifteen adjustments, passing bt to each adjustment.
 * Readings are mostly plain LeituraSimulacao entries with fixed numbers, while engine speed, pedal
 * position and vehicle speed come from their own types. The adjustments are six injector-cut
 * tests, a compression test, seven value changes and one AjusteSimulacaoLimiteRotacao. No
 * actuators are registered, and the four Tem* overrides return true.
 */
namespace Raven.ScannerDiesel.Core.Simulador {
    public class Sistema_Volks_BRAROTIA_EDC07_6Cil : SistemaBase {
        public Sistema_Volks_BRAROTIA_EDC07_6Cil(SimuladorBluetooth bt) : base(bt) {

            // Every plain reading here passes int.MaxValue for both bounds, so only the small
            // number, unit key and final number set them apart.
            AdicionarLeitura(new LeituraSimulacao("Lt_Tensao_Bateria", 02, int.MaxValue, int.MaxValue, "Unit_KRev", 2541));
            // Engine speed passes 134217727 as its second bound, the only reading here whose
            // bounds differ, and a single final number where the Marelli system gives this type
            // three.
            AdicionarLeitura(new LeituraSimulacaoRotacaoMotor("Lt_Rot_Motor", 0, int.MaxValue, 134217727, "Unit_mgc", 0));
            AdicionarLeitura(new LeituraSimulacao("Lt_Rot_OffSetML", 0, int.MaxValue, int.MaxValue, "Unit_mgc", 0));
            AdicionarLeitura(new LeituraSimulacao("Lt_Rot_Maxima", 0, int.MaxValue, int.MaxValue, "Unit_mgc", 8190));
            AdicionarLeitura(new LeituraSimulacao("Lt_Press_Atm", 0, int.MaxValue, int.MaxValue, "Unit_GrauC", 948));
            AdicionarLeitura(new LeituraSimulacao("Lt_Press_FiltroAr", 0, int.MaxValue, int.MaxValue, "Unit_GrauC", 940));
            AdicionarLeitura(new LeituraSimulacao("Lt_Press_Rail", 0, int.MaxValue, int.MaxValue, "Unit_DiaMesAno2", 6));
            AdicionarLeitura(new LeituraSimulacao("Lt_Press_Comb", 0, int.MaxValue, int.MaxValue, "Unit_GrauC", 941));
            // Pedal position here, and vehicle speed below, use their dedicated types with a final
            // number of 0, as in the Marelli system.
            AdicionarLeitura(new LeituraSimulacaoPosicaoPedalAcelerador("Lt_Pos_PedalAcel", 0, int.MaxValue, int.MaxValue, "Unit_Porcento", 0));
            AdicionarLeitura(new LeituraSimulacao("Lt_Temp_LiqArr", 01, int.MaxValue, int.MaxValue, "Unit_us", 543));
            AdicionarLeitura(new LeituraSimulacao("Lt_Temp_ArAdm", 01, int.MaxValue, int.MaxValue, "Unit_us", 528));
            AdicionarLeitura(new LeituraSimulacao("Lt_Temp_OleoMotor", 01, int.MaxValue, int.MaxValue, "Unit_us", 501));
            // The final number -5 is the only negative one in either system; the final argument
            // takes any int.
            AdicionarLeitura(new LeituraSimulacao("Lt_Div_AvancInj", 00, int.MaxValue, int.MaxValue, "Unit_mgs", -5));
            AdicionarLeitura(new LeituraSimulacao("Lt_Tensao_Capacit1", 02, int.MaxValue, int.MaxValue, "Unit_KRev", 7994));
            AdicionarLeitura(new LeituraSimulacao("Lt_Tensao_Capacit2", 02, int.MaxValue, int.MaxValue, "Unit_KRev", 8024));
            AdicionarLeitura(new LeituraSimulacaoVelocidade("Lt_Vel_Veiculo", 0, int.MaxValue, int.MaxValue, "Unit_Fator1", 0));
            AdicionarLeitura(new LeituraSimulacao("Lt_Vel_LimPrg", 0, int.MaxValue, int.MaxValue, "Unit_Fator1", 80));
            AdicionarLeitura(new LeituraSimulacao("Lt_Vel_DesejPilAuto", 0, int.MaxValue, int.MaxValue, "Unit_Fator1", 0));
            AdicionarLeitura(new LeituraSimulacao("Lt_Estado_ChaveIgn", 0, int.MaxValue, int.MaxValue, "Unit_Estado", 16));
            AdicionarLeitura(new LeituraSimulacao("Lt_Inter_Kickdown", 0, int.MaxValue, int.MaxValue, "Unit_Estado", 17));
            AdicionarLeitura(new LeituraSimulacao("Lt_Inter_Embreagem", 0, int.MaxValue, int.MaxValue, "Unit_Estado", 17));
            AdicionarLeitura(new LeituraSimulacao("Lt_Estado_FreioMotor", 0, int.MaxValue, int.MaxValue, "Unit_Estado", 16));
            AdicionarLeitura(new LeituraSimulacao("Lt_Inter_Freio", 0, int.MaxValue, int.MaxValue, "Unit_Estado", 17));
            AdicionarLeitura(new LeituraSimulacao("Lt_Estado_AguaNoComb", 0, int.MaxValue, int.MaxValue, "Unit_Estado", 7));
            AdicionarLeitura(new LeituraSimulacao("Lt_Estado_NivelAgua", 0, int.MaxValue, int.MaxValue, "Unit_Estado", 63));
            AdicionarLeitura(new LeituraSimulacao("Lt_Div_MarchaSel", 0, int.MaxValue, int.MaxValue, "Unit_Adimensional", 0));
            AdicionarLeitura(new LeituraSimulacao("Lt_Total_VezesLigado", 0, int.MaxValue, int.MaxValue, "Unit_Adimensional", 12987));
            AdicionarLeitura(new LeituraSimulacao("Lt_Total_HorasECU", 0, int.MaxValue, int.MaxValue, "Unit_Mes", 5835));
            AdicionarLeitura(new LeituraSimulacao("Lt_Total_HorasMotor", 0, int.MaxValue, int.MaxValue, "Unit_Mes", 5802));
            AdicionarLeitura(new LeituraSimulacao("Lt_Total_DistVeic", 0, int.MaxValue, int.MaxValue, "Unit_P", 120155));
            AdicionarLeitura(new LeituraSimulacao("Lt_Rot_RefML", 0, int.MaxValue, int.MaxValue, "Unit_mgc", 750));
            AdicionarLeitura(new LeituraSimulacao("Lt_Vel_Max", 0, int.MaxValue, int.MaxValue, "Unit_Fator1", 150));
            AdicionarLeitura(new LeituraSimulacao("Lt_Vel_MaxPilAuto", 0, int.MaxValue, int.MaxValue, "Unit_Fator1", 150));
            AdicionarLeitura(new LeituraSimulacao("Lt_Vel_MinPilAuto", 0, int.MaxValue, int.MaxValue, "Unit_Fator1", 200));
            AdicionarLeitura(new LeituraSimulacao("Lt_Rot_LimSupPTO", 0, int.MaxValue, int.MaxValue, "Unit_mgc", 2800));

            // Two fault codes, both registered as TipoFalha.Presente.
            AdicionarFalha("P0239", TipoFalha.Presente);
            AdicionarFalha("P0235", TipoFalha.Presente);

            // Eight identification entries, each a key and a literal string; beside keys shared
            // with the Marelli system they add ECU_VIN, ECU_Modelo, ECU_VersaoConfig, ECU_SN and
            // ECU_Veiculo.
            AdicionarCodECU("ECU_VerSoftware", "EDC7C1-13.72");
            AdicionarCodECU("ECU_VIN", "9532L82W5AR002335");
            AdicionarCodECU("ECU_Modelo", "BRAROTIA6.12TCAE225");
            AdicionarCodECU("ECU_NumSoftware", "P_365.1.9.3");
            AdicionarCodECU("ECU_VersaoConfig", "_6C_17225EOD_70");
            AdicionarCodECU("ECU_SN", "13251410");
            AdicionarCodECU("ECU_Veiculo", "17230EOD");
            AdicionarCodECU("ECU_Data", "21/07/09");

            // Six injector-cut tests, numbered 1 to 6 in their keys, that differ only in key: each
            // takes bt, 01 and the same text key.
            AdicionarAjuste(new AjusteSimulacaoCorteInjetor(bt, "Teste_CorteRot1", 01, "TXT_AJ_MB_ADM_RotML"));
            AdicionarAjuste(new AjusteSimulacaoCorteInjetor(bt, "Teste_CorteRot2", 01, "TXT_AJ_MB_ADM_RotML"));
            AdicionarAjuste(new AjusteSimulacaoCorteInjetor(bt, "Teste_CorteRot3", 01, "TXT_AJ_MB_ADM_RotML"));
            AdicionarAjuste(new AjusteSimulacaoCorteInjetor(bt, "Teste_CorteRot4", 01, "TXT_AJ_MB_ADM_RotML"));
            AdicionarAjuste(new AjusteSimulacaoCorteInjetor(bt, "Teste_CorteRot5", 01, "TXT_AJ_MB_ADM_RotML"));
            AdicionarAjuste(new AjusteSimulacaoCorteInjetor(bt, "Teste_CorteRot6", 01, "TXT_AJ_MB_ADM_RotML"));

            //Testes de Compressão
            AdicionarAjuste(new AjusteSimulacaoBarGraf(bt, "Teste_Compressao", 01, "TXT_AJ_MB_ADM_RotMLMax"));

            //Modificações de Programação
            AdicionarAjuste(new AjusteSimulacaoMudaValor(bt, "Prog_VelocidadeMaxima", 01, "TXT_AJ_FT_16C39K_ResetAdapt", "TXT_Val_VelMaxDesej", 14, 150, 50, 150, 1));
            // Each gear limit, 1 to 6, passes 02, a second text key, 68 and then 3000, 1500, 3000
            // and 20, while the maximum-speed change before them passes 01, 14 and then 150, 50,
            // 150 and 1.
            AdicionarAjuste(new AjusteSimulacaoMudaValor(bt, "Prog_LimRotMarcha1", 02, "TXT_AJ_FT_16C39K_NovaECU", "TXT_Val_RotMaxDesej", 68, 3000, 1500, 3000, 20));
            AdicionarAjuste(new AjusteSimulacaoMudaValor(bt, "Prog_LimRotMarcha2", 02, "TXT_AJ_FT_16C39K_Injetor", "TXT_Val_RotMaxDesej", 68, 3000, 1500, 3000, 20));
            AdicionarAjuste(new AjusteSimulacaoMudaValor(bt, "Prog_LimRotMarcha3", 02, "TXT_AJ_FT_16C39J_CodCompInj", "TXT_Val_RotMaxDesej", 68, 3000, 1500, 3000, 20));
            AdicionarAjuste(new AjusteSimulacaoMudaValor(bt, "Prog_LimRotMarcha4", 02, "TXT_AJ_VW_BRAROTIA7_VelocidadeMaxima", "TXT_Val_RotMaxDesej", 68, 3000, 1500, 3000, 20));
            AdicionarAjuste(new AjusteSimulacaoMudaValor(bt, "Prog_LimRotMarcha5", 02, "TXT_AJ_VW_BRAROTIA7_LimRotMarcha1", "TXT_Val_RotMaxDesej", 68, 3000, 1500, 3000, 20));
            AdicionarAjuste(new AjusteSimulacaoMudaValor(bt, "Prog_LimRotMarcha6", 02, "TXT_AJ_VW_BRAROTIA7_LimRotMarcha2", "TXT_Val_RotMaxDesej", 68, 3000, 1500, 3000, 20));

            // The last adjustment uses AjusteSimulacaoLimiteRotacao with bt, 02 and one text key,
            // with no numbers.
            AdicionarAjuste(new AjusteSimulacaoLimiteRotacao(bt, "Prog_HabDesLimRotMotor", 02, "TXT_AJ_VW_BRAROTIA7_LimRotMarcha3"));
        }

        /// <summary>
        /// Four Tem* overrides return true; with no actuators registered, TemAtuadores is not
        /// overridden here, unlike the Marelli system.
        /// </summary>
        protected override bool TemLeituras { get { return true; } }
        protected override bool TemCodECU { get { return true; } }
        protected override bool TemAjustes { get { return true; } }
        protected override bool TemFalhas { get { return true; } }


    }
}
