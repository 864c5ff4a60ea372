/*
 * Gives the fixed file names and expected byte sizes of the main and patch expansion files as
 * static read-only properties.
 */
namespace Raven.ScannerDiesel
{
    static class ExpansionFileInfo
    {
        public static string MainExpansionFileName => "main.220.raven.scannerdiesel.obb";
        public static int MainExpansionFileSize => 112476160;

        public static string PatchExpansionFileName => "patch.257.raven.scannerdiesel.obb";
        public static int PatchExpansionFileSize => 84590592;
    }
}
