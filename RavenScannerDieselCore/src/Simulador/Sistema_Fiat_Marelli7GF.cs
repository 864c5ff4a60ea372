/*
 * Builds a simulated ECU on SistemaBase: the constructor registers 56 readings, five present
 * faults, six identification strings, thirteen actuators and eight adjustments, handing bt to each
 * adjustment. Most readings are plain LeituraSimulacao entries with fixed numbers; engine speed,
 * pedal position and vehicle speed use their own types. The five Tem* overrides at the end return
 * true, one for each kind registered.
 */
namespace Raven.ScannerDiesel.Core.Simulador {
    public class Sistema_Fiat_Marelli7GF : SistemaBase {
        public Sistema_Fiat_Marelli7GF(SimuladorBluetooth bt) : base(bt) {
            

            // Each plain reading takes a name key, a small number (00, 01 or 02), two bounds with
            // the lower first, a unit key and a final number; the final number need not lie
            // between the bounds, as 1257 here is below 1300.
            AdicionarLeitura(new LeituraSimulacao("Lt_Tensao_Bateria", 02, 1300, 1480, "Unit_V", 1257));
            // Passing int.MaxValue for both bounds, as here, is the form every Unit_Estado reading
            // in this list takes, along with several counters and percentages.
            AdicionarLeitura(new LeituraSimulacao("Lt_Tempo_PowerLacth", 00, int.MaxValue, int.MaxValue, "Unit_ms", 00));
            // LeituraSimulacaoRotacaoMotor takes three numbers after the unit here (0, 800, 100),
            // while the other system passes it only one, so the type accepts both forms.
            AdicionarLeitura(new LeituraSimulacaoRotacaoMotor("Lt_Rot_Motor", 00, 800, 900, "Unit_Rpm", 0, 800, 100));
            // Shares the 800 to 900 pair with Lt_Rot_Motor but, as a plain reading, carries the
            // fixed final number 1060.
            AdicionarLeitura(new LeituraSimulacao("Lt_Rot_DesejML", 00, 800, 900, "Unit_Rpm", 1060));
            AdicionarLeitura(new LeituraSimulacao("Lt_Rot_Maxima", 00, int.MaxValue, int.MaxValue, "Unit_Rpm", 00));
            AdicionarLeitura(new LeituraSimulacao("Lt_Div_AtingRotMax", 00, int.MaxValue, int.MaxValue, "Unit_Adimensional", 00));
            AdicionarLeitura(new LeituraSimulacao("Lt_Tempo_AtingRotMax", 00, int.MaxValue, int.MaxValue, "Unit_s", 00));
            AdicionarLeitura(new LeituraSimulacao("Lt_Press_MAP", 00, 300, 450, "Unit_mBar", 936));
            AdicionarLeitura(new LeituraSimulacao("Lt_Massa_Ar", 01, 2, 12, "Unit_Kgh", 0));
            AdicionarLeitura(new LeituraSimulacao("Lt_Div_PosBorbolPorcent", 00, int.MaxValue, int.MaxValue, "Unit_Porcento", 00));
            AdicionarLeitura(new LeituraSimulacao("Lt_Pos_Borboleta", 01, 10, 46, "Unit_Grau", 19));
            AdicionarLeitura(new LeituraSimulacao("Lt_Tensao_SensBorb1", 00, 550, 750, "Unit_mV", 808));
            AdicionarLeitura(new LeituraSimulacao("Lt_Pos_Borboleta1", 01, 20, 50, "Unit_Grau", 19));
            AdicionarLeitura(new LeituraSimulacao("Lt_Tensao_SensBorb2", 00, 4100, 4500, "Unit_mV", 4183));
            AdicionarLeitura(new LeituraSimulacao("Lt_Pos_Borboleta2", 01, 20, 50, "Unit_Grau", 20));
            AdicionarLeitura(new LeituraSimulacao("Lt_Estado_RecupBorb", 00, int.MaxValue, int.MaxValue, "Unit_Estado", 07));
            AdicionarLeitura(new LeituraSimulacao("Lt_Div_AlimentBorboleta", 00, 30, 50, "Unit_Porcento", 50));
            AdicionarLeitura(new LeituraSimulacao("Lt_Estado_PotBorb", 00, int.MaxValue, int.MaxValue, "Unit_Estado", 119));
            // Pedal position comes from its own type, with both bounds int.MaxValue and a final
            // number of 00.
            AdicionarLeitura(new LeituraSimulacaoPosicaoPedalAcelerador("Lt_Pos_PedalAcel", 00, int.MaxValue, int.MaxValue, "Unit_Porcento", 00));
            AdicionarLeitura(new LeituraSimulacao("Lt_Tensao_SensPedalAcel1", 00, 670, 830, "Unit_mV", 980));
            AdicionarLeitura(new LeituraSimulacao("Lt_Tensao_SensPedalAcel2", 00, 670, 830, "Unit_mV", 984));
            AdicionarLeitura(new LeituraSimulacao("Lt_Estado_PedalAcel1", 00, int.MaxValue, int.MaxValue, "Unit_Estado", 16));
            AdicionarLeitura(new LeituraSimulacao("Lt_Estado_PedalAcel2", 00, int.MaxValue, int.MaxValue, "Unit_Estado", 17));
            AdicionarLeitura(new LeituraSimulacao("Lt_Temp_ArAdm", 00, 32, 89, "Unit_GrauC", 31));
            AdicionarLeitura(new LeituraSimulacao("Lt_Tensao_SensTempArAdm", 02, 100, 250, "Unit_V", 230));
            AdicionarLeitura(new LeituraSimulacao("Lt_Temp_LiqArr", 00, 88, 99, "Unit_GrauC", 34));
            AdicionarLeitura(new LeituraSimulacao("Lt_Estado_SinTempAgua", 00, int.MaxValue, int.MaxValue, "Unit_Estado", 30));
            AdicionarLeitura(new LeituraSimulacao("Lt_Indic_TempAgua", 00, int.MaxValue, int.MaxValue, "Unit_Estado", 17));
            AdicionarLeitura(new LeituraSimulacao("Lt_Pos_Avanco", 01, 2, 138, "Unit_Grau", 00));
            AdicionarLeitura(new LeituraSimulacao("Lt_Tempo_Injecao", 02, 200, 450, "Unit_ms", 00));
            AdicionarLeitura(new LeituraSimulacao("Lt_Tempo_Bobina1", 02, 150, 250, "Unit_ms", 00));
            AdicionarLeitura(new LeituraSimulacao("Lt_Tempo_Bobina2", 02, 150, 250, "Unit_ms", 00));
            AdicionarLeitura(new LeituraSimulacao("Lt_Tensao_SondaLambda", 00, 40, 918, "Unit_mV", 23));
            AdicionarLeitura(new LeituraSimulacao("Lt_Tensao_SondaLambda2", 00, 40, 918, "Unit_mV", 27));
            AdicionarLeitura(new LeituraSimulacao("Lt_Estado_CircLambda", 00, int.MaxValue, int.MaxValue, "Unit_Estado", 10));
            AdicionarLeitura(new LeituraSimulacao("Lt_Estado_CircLambda2", 00, int.MaxValue, int.MaxValue, "Unit_Estado", 11));
            AdicionarLeitura(new LeituraSimulacao("Lt_Div_ContrLambda", 02, 89, 112, "Unit_Adimensional", 99));
            AdicionarLeitura(new LeituraSimulacao("Lt_Div_RelArComb", 00, int.MaxValue, int.MaxValue, "Unit_Adimensional", 9));
            AdicionarLeitura(new LeituraSimulacao("Lt_Estado_AdapCombForc", 00, int.MaxValue, int.MaxValue, "Unit_Estado", 195));
            AdicionarLeitura(new LeituraSimulacao("Lt_Estado_AdapMistura", 00, int.MaxValue, int.MaxValue, "Unit_Estado", 30));
            AdicionarLeitura(new LeituraSimulacao("Lt_Estado_ContLambACat", 00, int.MaxValue, int.MaxValue, "Unit_Estado", 211));
            AdicionarLeitura(new LeituraSimulacao("Lt_Div_AqLambda", 01, int.MaxValue, int.MaxValue, "Unit_Porcento", 00));
            AdicionarLeitura(new LeituraSimulacao("Lt_Consumo", 00, int.MaxValue, int.MaxValue, "Unit_Porcento", 65535));
            AdicionarLeitura(new LeituraSimulacao("Lt_Inter_Freio", 00, int.MaxValue, int.MaxValue, "Unit_Estado", 33));
            AdicionarLeitura(new LeituraSimulacao("Lt_Inter_Embreagem", 00, int.MaxValue, int.MaxValue, "Unit_Estado", 33));
            AdicionarLeitura(new LeituraSimulacao("Lt_Estado_PressaoOleo", 00, int.MaxValue, int.MaxValue, "Unit_Estado", 72));
            AdicionarLeitura(new LeituraSimulacao("Lt_Inter_Inercial", 00, int.MaxValue, int.MaxValue, "Unit_Estado", 30));
            AdicionarLeitura(new LeituraSimulacao("Lt_Estado_AC", 00, int.MaxValue, int.MaxValue, "Unit_Estado", 13));
            // Vehicle speed, like engine speed and pedal position, uses a dedicated class; these
            // three are the only readings here not built as plain LeituraSimulacao.
            AdicionarLeitura(new LeituraSimulacaoVelocidade("Lt_Vel_Veiculo", 00, int.MaxValue, int.MaxValue, "Unit_Kmh", 00));
            AdicionarLeitura(new LeituraSimulacao("Lt_Total_DistVeic", 00, int.MaxValue, int.MaxValue, "Unit_Km", 40907));
            AdicionarLeitura(new LeituraSimulacao("Lt_Div_ValvEVAP", 00, int.MaxValue, int.MaxValue, "Unit_Porcento", 00));
            AdicionarLeitura(new LeituraSimulacao("Lt_Estado_Motor", 00, int.MaxValue, int.MaxValue, "Unit_Estado", 153));
            AdicionarLeitura(new LeituraSimulacao("Lt_Press_SensPresAC", 00, int.MaxValue, int.MaxValue, "Unit_mBar", 7010));
            AdicionarLeitura(new LeituraSimulacao("Lt_Estado_2AC", 00, int.MaxValue, int.MaxValue, "Unit_Estado", 32));
            AdicionarLeitura(new LeituraSimulacao("Lt_Estado_CompressorAC", 00, int.MaxValue, int.MaxValue, "Unit_Estado", 32));
            AdicionarLeitura(new LeituraSimulacao("Lt_Estado_ReqAC", 00, int.MaxValue, int.MaxValue, "Unit_Estado", 07));

            // Five fault codes, each registered as TipoFalha.Presente; no other fault type is used
            // in this system.
            AdicionarFalha("U0426", TipoFalha.Presente);
            AdicionarFalha("U1700", TipoFalha.Presente);
            AdicionarFalha("P0335", TipoFalha.Presente);
            AdicionarFalha("P1302", TipoFalha.Presente);
            AdicionarFalha("P0808", TipoFalha.Presente);

            // Six identification entries, each a key and a literal string.
            AdicionarCodECU("ECU_NumECU", "CD-85-8C-8A-3D");
            AdicionarCodECU("ECU_Hardware", "IAW7GFHW400");
            AdicionarCodECU("ECU_VerHardware", "00");
            AdicionarCodECU("ECU_NumSoftware", "3017GC9");
            AdicionarCodECU("ECU_VerSoftware", "00-00");
            AdicionarCodECU("ECU_Data", "20-13-05-10");

            // Thirteen actuators, each registered with 0 as its second argument.
            AdicionarAtuador("Atuador_Res_AqLambda",0);
            AdicionarAtuador("Atuador_Res_AqLambda2", 0);
            AdicionarAtuador("Atuador_BobIgn_1_4", 0);
            AdicionarAtuador("Atuador_BobIgn_2_3", 0);
            AdicionarAtuador("Atuador_Valv_Canister", 0);
            AdicionarAtuador("Atuador_Ind_TempAgua", 0);
            AdicionarAtuador("Atuador_Ind_Diag", 0);
            AdicionarAtuador("Atuador_Rele_BombComb", 0);
            AdicionarAtuador("Atuador_Rele_PartFrio", 0);
            AdicionarAtuador("Atuador_Rele_ComprAC", 0);
            AdicionarAtuador("Atuador_Vent_VelBaixa", 0);
            AdicionarAtuador("Atuador_Vent_VelAlta", 0);
            AdicionarAtuador("Atuador_Valv_ComanValvVar",0);

            // Eight adjustments follow, each given bt and the number 01. The AjusteBarraAguarde
            // ones end with 14, the two fuel-type ones with 9 and 13. AjusteCombustivelForcado
            // takes no trailing number.
            AdicionarAjuste(new AjusteBarraAguarde(bt, "Proc_ResetAdaptacao", 01, "TXT_AJ_AD_AT2_AdaptTransVeiMov", 14));
            AdicionarAjuste(new AjusteBarraAguarde(bt, "Proc_ResetConfig", 01, "TXT_AJ_FT_Marelli7GF_ResetConfig", 14));
            // The alcohol and gasoline adjustments share AjusteCombustivel and differ only in key,
            // text key and final number.
            AdicionarAjuste(new AjusteCombustivel(bt, "Ajuste_TipoComAlcool", 01, "TXT_AJ_FT_Marelli7GF_TipoAlcool", 9));
            AdicionarAjuste(new AjusteCombustivel(bt, "Ajuste_TipoComGasolina", 01, "TXT_AJ_FT_Marelli7GF_TipoGasolina", 13));
            AdicionarAjuste(new AjusteCombustivelForcado(bt, "Ajuste_TipoComForcado", 01, "TXT_AJ_FT_Marelli7GF_TipoForcado"));
            AdicionarAjuste(new AjusteBarraAguarde(bt, "Proc_RecPosicBorb", 01, "TXT_AJ_FT_Marelli7GF_RecPosicBorb", 14));
            AdicionarAjuste(new AjusteBarraAguarde(bt, "Proc_ResetSensFase", 01, "TXT_AJ_FT_Marelli7GF_ResetSensFase", 14));
            AdicionarAjuste(new AjusteBarraAguarde(bt, "Proc_AprSensRot", 01, "TXT_AJ_FT_Marelli7GF_AprenSensRot", 14));
        }


        /// <summary>
        /// Each Tem* override returns true, matching the five kinds registered in the constructor.
        /// </summary>
        protected override bool TemLeituras { get { return true; } }
        protected override bool TemCodECU { get { return true; } }
        protected override bool TemAjustes { get { return true; } }
        protected override bool TemAtuadores { get { return true; } }
        protected override bool TemFalhas { get { return true; } }

    }
}
