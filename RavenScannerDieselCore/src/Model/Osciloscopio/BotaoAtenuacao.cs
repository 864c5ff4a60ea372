/*
 * Attenuation settings: values 0 to 3 are plain ratios, and values 4 to 7 are mV/A or V/A
 * sensitivities.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public enum BotaoAtenuacao
    {
        Atenuacao_1x = 0,
        Atenuacao_10x = 1,
        Atenuacao_20x = 2,
        Atenuacao_10000x = 3,
        Atenuacao_1mV_A = 4,
        Atenuacao_10mV_A = 5,
        Atenuacao_100mV_A = 6,
        Atenuacao_1V_A = 7
    }
}
