/*
 * Simulates a freeze-frame adjustment. Iniciar acknowledges the start and then announces the
 * fault. A single EfetuaAjuste call ignores Args, replays a fixed set of readings and closes with
 * "OK". No state is kept between calls, so every call replays the same sequence. Every reading,
 * unit and state id comes from lookups by name in Kernel.Dados.DadosScanner, so each name used
 * here must exist there.
 */
namespace Raven.ScannerDiesel.Core.Simulador.Ajustes
{
    [AjusteDebug("Nome do Ajuste", EnumAjuste = "Ajuste_FreezeFrameData")]
    public class FreezeFrame : AjusteSimulacao
    {
        public override void Iniciar()
        {
            //Resposta a comando Ajustes
            bt.ComandoRecebido("Ajuste_Iniciar", "OK");
            //Em seguida envia a resposta com a falha ocorrida
            bt.ComandoRecebido("Ajuste", "EnviarFalhaFreezeFrame");
        }

        public override bool EfetuaAjuste(string Args)
        {
            Kernel.Dados dado = Kernel.Dados.DadosScanner;
            
            // ******************** Loading the data  ********************                       
            bt.ComandoRecebido("Ajuste", "GrupoLt_0000");// Leitura
            // Each Lt_ line is built as follows: the reading id in 4 hex digits, a literal
            // two-character field, the unit id in 2 hex digits, and the value in 8 hex digits.
            // Here 1235 is the value sent for engine speed.
            bt.ComandoRecebido("Ajuste", "Lt_" + IntExtensions.ToHexString(dado.EnumLeituras["Lt_Rot_Motor"], 4) + "00" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Rpm"], 2) + IntExtensions.ToHexString(1235, 8));
            bt.ComandoRecebido("Ajuste", "Lt_" + IntExtensions.ToHexString(dado.EnumLeituras["Lt_Tensao_Bateria"], 4) + "02" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_V"], 2) + IntExtensions.ToHexString(1486, 8));
            bt.ComandoRecebido("Ajuste", "Lt_" + IntExtensions.ToHexString(dado.EnumLeituras["Lt_Pos_Borboleta"], 4) + "01" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Porcento"], 2) + IntExtensions.ToHexString(50, 8));
            bt.ComandoRecebido("Ajuste", "Lt_" + IntExtensions.ToHexString(dado.EnumLeituras["Lt_Total_ContPressEncEmbA"], 4) + "01" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Porcento"], 2) + IntExtensions.ToHexString(50, 8));
            bt.ComandoRecebido("Ajuste", "Lt_" + IntExtensions.ToHexString(dado.EnumLeituras["Lt_Temp_LiqArr"], 4) + "00" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_GrauC"], 2) + IntExtensions.ToHexString(120, 8));
            bt.ComandoRecebido("Ajuste", "Lt_" + IntExtensions.ToHexString(dado.EnumLeituras["Lt_Temp_ArAdm"], 4) + "00" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_GrauC"], 2) + IntExtensions.ToHexString(117, 8));
            // The value field here is a literal 8-character hex string instead of a converted
            // number, so it goes out exactly as written.
            bt.ComandoRecebido("Ajuste", "Lt_" + IntExtensions.ToHexString(dado.EnumLeituras["Lt_Total_Revol"], 4) + "00" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Revol"], 2) + "7FFFFFFE");
            bt.ComandoRecebido("Ajuste", "Lt_" + IntExtensions.ToHexString(dado.EnumLeituras["Lt_Pos_PedalAcel"], 4) + "00" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Porcento"], 2) + IntExtensions.ToHexString(40, 8));
            // These two lines carry the reading id inside the literal prefix and use
            // dado.IDUnidadeEstado as the unit. The value field holds a state id from EnumEstados
            // rather than a measured number.
            bt.ComandoRecebido("Ajuste", "Lt_120000" + IntExtensions.ToHexString(dado.IDUnidadeEstado, 2) + IntExtensions.ToHexString(dado.EnumEstados["Estado_EmbreDesobCxVel1"], 8)); // Operation Condition
            bt.ComandoRecebido("Ajuste", "Lt_120100" + IntExtensions.ToHexString(dado.IDUnidadeEstado, 2) + IntExtensions.ToHexString(dado.EnumEstados["Estado_Aberto"], 8)); // Operation Condition
            //Valores
            bt.ComandoRecebido("Ajuste", "Lt_" + IntExtensions.ToHexString(dado.EnumLeituras["Lt_Estado_ValvulasFechadas"], 4) + "00" + IntExtensions.ToHexString(dado.IDUnidadeEstado, 2) + IntExtensions.ToHexString(dado.EnumEstados["Estado_ValvConPresCorrValv"], 8)); // Valvulas correspondem à pressão correta na válvula.
            // The reading prefix and the value are both literals here; only the unit comes from a
            // lookup.
            bt.ComandoRecebido("Ajuste", "Lt_084D00" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_GrauC"], 2) + "80000001"); // Mostra Valores.
            //Fim
            bt.ComandoRecebido("Ajuste", "OK");

            // Returns true on every call, right after "OK".
            return true;
        }
    }
}
