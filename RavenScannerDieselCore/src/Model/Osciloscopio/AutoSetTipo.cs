/*
 * AutoSet variants numbered 0 to 3, where Nenhum means no AutoSet.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public enum AutoSetTipo
    {
        Nenhum = 0,
        Generico = 1,
        Pinca = 2,
        TesteCompressao = 3
    }
}
