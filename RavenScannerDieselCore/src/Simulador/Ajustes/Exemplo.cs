/*
 * Simulated adjustment that sends a start reply and an example screen through bt, then answers two
 * fixed arguments, returning true only for the continue argument.
 */
using NLog;

namespace Raven.ScannerDiesel.Core.Simulador.Ajustes
{
[AjusteDebug("Exemplo de tela personalizada")]
public class Exemplo:AjusteSimulacao
{
private static readonly Logger logger = LogManager.GetLogger(typeof(Exemplo).FullName);

public override void Iniciar()
{
bt.ComandoRecebido("Ajuste_Iniciar", "OK");
bt.ComandoRecebido("Ajuste", "[EXEMPLO]FF");
}
public override bool EfetuaAjuste(string Args)
{
logger.Debug(Args);
if (Args == "[EXEMPLO]_RespostaApp")
{
bt.ComandoRecebido("Ajuste", "MsgBoxVWAudi_0001_2");
return false;
}
else if (Args == "[EXEMPLO]_Continuar")
{
bt.ComandoRecebido("Ajuste", "OK");
return true;
}
// Any other argument, null included, returns false.
return false;
}
}
}
