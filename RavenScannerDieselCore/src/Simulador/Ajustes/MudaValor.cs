/*
 * A minimal adjustment: Iniciar acknowledges and sends the MudaValor_ prompt, and each
 * EfetuaAjuste call ignores Args, answers "OK" and returns true.
 */
namespace Raven.ScannerDiesel.Core.Simulador.Ajustes
{
    [AjusteDebug("Muda Valor - Set Inc/Dec")]
    public class MudaValor : AjusteSimulacao
    {
        public override void Iniciar()
        {
            //Resposta a comando Ajustes
            bt.ComandoRecebido("Ajuste_Iniciar", "OK");
            bt.ComandoRecebido("Ajuste", "MudaValor_");
        }

        public override bool EfetuaAjuste(string Args)
        {
            //Resposta a comando Ajustes
            bt.ComandoRecebido("Ajuste", "OK");
            return true;
        }
    }
}
