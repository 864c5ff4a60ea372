using System;

namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// The app's clock. VerificadoOnline tells whether the date was checked against a server,
    /// and is stored with each statistics record.
    /// </summary>
    public static class DateProvider
    {
        public static DateTime Now => DateTime.Now;

        public static bool VerificadoOnline { get; set; }
    }
}
