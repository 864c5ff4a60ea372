/*
 * Tests a two-screen security code. Iniciar sends the first CodSeg prompt, the first EfetuaAjuste
 * sends the second prompt and returns false, and the next call answers "OK" and returns true.
 */
namespace Raven.ScannerDiesel.Core.Simulador.Ajustes
{
    [AjusteDebug("Teste Código de Segurança")]
    public class TesteCodSeg : AjusteSimulacao
    {
        bool proximaTela;

        public override void Iniciar()
        {
            // Cleared here so that each restart begins at the first screen.
            proximaTela = false;

            bt.ComandoRecebido("Ajuste_Iniciar", "OK");
            bt.ComandoRecebido("Ajuste", "CodSeg_10_28");           
        }

        public override bool EfetuaAjuste(string Args)
        {
            if (proximaTela == false)
            {
                bt.ComandoRecebido("Ajuste", "CodSeg_02_0A");
                proximaTela = true;
            }
            else
            {
                bt.ComandoRecebido("Ajuste", "OK");
                return true;
            }

            return false;
        }
    }
}
