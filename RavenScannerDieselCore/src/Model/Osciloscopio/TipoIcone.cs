/*
 * Icon kinds: Normal is 0, Topo is 1 and Base is 2.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public enum TipoIcone
    {
        Normal = 0,
        Topo = 1,
        Base = 2
    }
}
