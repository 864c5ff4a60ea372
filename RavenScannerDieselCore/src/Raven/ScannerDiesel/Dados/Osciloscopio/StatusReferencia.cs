/*
 * Declares a two-member enum that tells a Local reference status from an Online one.
 */
using Xpo = DevExpress.Xpo;


namespace Raven.ScannerDiesel.Dados.Osciloscopio
{
    public enum StatusReferencia { Local, Online}
}
