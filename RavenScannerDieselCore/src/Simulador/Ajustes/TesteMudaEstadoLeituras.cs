/*
 * Runs a one-shot change-state test with no timer. Iniciar sends the selectable state list and
 * then a fixed batch of readings, and EfetuaAjuste handles the screen's commands. A state change
 * takes two round trips: a MudaEstado_ command first raises a message box, and only the answer to
 * that box brings the MudaEstado_OK reply. valor and estadoValor are set in Iniciar and read only
 * there, so every numeric reading goes out with value 0.
 */
using System;
using Raven.ScannerDiesel.Core.Kernel;

namespace Raven.ScannerDiesel.Core.Simulador.Ajustes
{
    using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
    [AjusteDebug("Teste muda estado com leituras")]
    public class TesteMudaEstadoLeituras : AjusteSimulacao
    {
        int valor;
        int estadoValor;
        public override void Iniciar()
        {
            valor = 0;
            // estadoValor fills the value field of the two readings whose unit is IDUnidadeEstado.
            estadoValor = 51;

            //Resposta a comando Ajustes
            bt.ComandoRecebido("Ajuste_Iniciar", "OK");
            Dados dado = Dados.DadosScanner;
            //IDSubtipo, IDUnidadeEstado, número de estados e os estados
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Ini_00EE_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_Passado"], 4) + "_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_Presente"], 4) + "_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_Intermitente"], 4) + "_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_Sim"], 4) + "_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_Nao"], 4) + "_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_Ligado"], 4) + "_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_Desligado"], 4) + "_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_Ativo"], 4) + "_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_alarmOleo4"], 4) + "_" + IntExtensions.ToHexString(dado.EnumEstados["Estado_Ausente"], 4) + "_1");
            // Uses the same layout as the other readings: a literal prefix, the unit in 2 hex
            // digits and the value in 8 hex digits. Here the unit is IDUnidadeEstado and the value
            // is estadoValor.
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_120600" + IntExtensions.ToHexString(dado.IDUnidadeEstado, 2) + IntExtensions.ToHexString(estadoValor, 8));
            //As leituras seguintes teoricamente não deveriam ser usadas pois as unidades seriam as de estado, mas são um teste para confirmar que funciona
            //Unit_Rpm
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_000000" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Rpm"], 2) + IntExtensions.ToHexString(valor, 8));
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_000000" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Rpm"], 2) + IntExtensions.ToHexString(valor, 8));
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_000001" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Rpm"], 2) + IntExtensions.ToHexString(valor, 8));
            // Same layout, but the unit is Unit_Porcento instead of Unit_Rpm.
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_000301" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Porcento"], 2) + IntExtensions.ToHexString(valor, 8));

            // Second reading with a state unit, again sent with estadoValor as its value.
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_3BA600" + IntExtensions.ToHexString(dado.IDUnidadeEstado, 2) + IntExtensions.ToHexString(estadoValor, 8));
            //Unit_V
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_020002" + IntExtensions.ToHexString(dado.IDUnidadeVolts, 2) + IntExtensions.ToHexString(valor, 8));
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_020100" + IntExtensions.ToHexString(dado.IDUnidadeVolts, 2) + IntExtensions.ToHexString(valor, 8));
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_020200" + IntExtensions.ToHexString(dado.IDUnidadeVolts, 2) + IntExtensions.ToHexString(valor, 8));
            //Temperatura
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_084D00" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_GrauC"], 2) + IntExtensions.ToHexString(valor, 8));
            //Unit_Rpm
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_000000" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Rpm"], 2) + IntExtensions.ToHexString(valor, 8));
            // The closing block walks a run of literal prefixes, each sent with Unit_Rpm and value
            // 0.
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_000100" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Rpm"], 2) + IntExtensions.ToHexString(valor, 8));
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_000200" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Rpm"], 2) + IntExtensions.ToHexString(valor, 8));
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_000400" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Rpm"], 2) + IntExtensions.ToHexString(valor, 8));
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_000500" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Rpm"], 2) + IntExtensions.ToHexString(valor, 8));
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_000600" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Rpm"], 2) + IntExtensions.ToHexString(valor, 8));
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_000700" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Rpm"], 2) + IntExtensions.ToHexString(valor, 8));
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_000800" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Rpm"], 2) + IntExtensions.ToHexString(valor, 8));
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_000900" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Rpm"], 2) + IntExtensions.ToHexString(valor, 8));
            bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]Lt_000A00" + IntExtensions.ToHexString(dado.EnumUnidades["Unit_Rpm"], 2) + IntExtensions.ToHexString(valor, 8));
        }

        public override bool EfetuaAjuste(string Args)
        {
            // The state change is not confirmed here; a message box is raised instead and false
            // keeps the screen open.
            if (Args.StartsWith("[MudaEstadoLeituras]MudaEstado_"))
            {
                bt.ComandoRecebido("Ajuste", "MsgBox_0001");
                return false;
            }
            else if (Args.StartsWith("[MudaEstadoLeituras]Continuar"))
            {
                // Continuar ends the test with "OK" and returns true.
                bt.ComandoRecebido("Ajuste", "OK");
                return true;
            }
            else if (Args.StartsWith("[MudaEstadoLeituras]Cancelar"))
            {
                // Cancelar replies "Cancelado" and returns true.
                bt.ComandoRecebido("Ajuste", "Cancelado");
                return true;
            }
            else if (Args == "MsgBox_OK" || Args == "MsgBox_SIM" || Args == "MsgBox_NAO")
            {
                // All three answers give the same confirmation, because the code does not tell
                // them apart, and false keeps the screen active.
                bt.ComandoRecebido("Ajuste", "[MudaEstadoLeituras]MudaEstado_OK");
            }
            // Unrecognised Args send nothing and return false.
            return false;
        }
    }
}
