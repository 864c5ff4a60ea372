/*
 * Reading configuration mode: Desativar 0, Ativar 1, UmaVez 2.
 */
namespace Raven.ScannerDiesel.Core.Simulador
{
    public enum ModoCfgLeitura
    {
        Desativar = 0,
        Ativar = 1,
        UmaVez = 2
    }
}
