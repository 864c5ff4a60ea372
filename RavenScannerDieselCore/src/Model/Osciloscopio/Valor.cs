/*
 * Value type holding two settable ints, low and hi; assignment copies both fields.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public struct Valor
    {
        public int low { get; set; }
        public int hi { get; set; }
    }
}
