/*
 * Implements ISistemasRecentesService through BaseItensRecentes, giving the base the key
 * "RavenScannerDiesel.sistemas", and is marked with ServiceMapping for that interface.
 */
using Raven.ScannerDiesel.Core.Services;
using Scanner3.Droid.Services;

namespace Scanner3.Droid.Services

{
    [Raven.ScannerDiesel.Core.ServiceMapping(typeof(Raven.ScannerDiesel.Core.Services.ISistemasRecentesService))]  
    public class SistemasRecentes : BaseItensRecentes, ISistemasRecentesService  
    {
        public SistemasRecentes() : base("RavenScannerDiesel.sistemas")
        {
        }
    }
}
