/*
 * Chart background theme, Preto at 1 or Branco at 2; the default value 0 names neither.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public enum TemaFundoGrafico
    {
        Preto = 1,
        Branco = 2
    }
}
