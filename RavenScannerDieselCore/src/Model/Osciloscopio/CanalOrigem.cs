/*
 * Source channels: Ch1 to Ch3 are 0 to 2, and Ref1 to Ref3 are 3 to 5.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{
    public enum CanalOrigem
    {
        Ch1 = 0,
        Ch2 = 1,
        Ch3 = 2,
        Ref1 = 3,
        Ref2 = 4,
        Ref3 = 5
    }
}
