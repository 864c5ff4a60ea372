/*
 * Exposes chart labels as static properties, each read through the app's string service with the
 * property name as the resource key.
 */
namespace Raven.ScannerDiesel.Core.Resources
{
    /// <summary>
    /// Textos do gráfico do osciloscópio, lidos no idioma do aplicativo pelo nome do recurso.
    /// </summary>
    public static class AppResources
    {
        /// <summary>
        /// Nothing is cached: every property read asks the service again, and renaming a property
        /// changes the key it looks up.
        /// </summary>
        private static string Texto(string nome) => Aplicativo.Instance.GetService<Services.IStringsService>().GetString(nome);

        public static string lblTrigger => Texto(nameof(lblTrigger));
        public static string lblTelas => Texto(nameof(lblTelas));
        public static string lblHistorico => Texto(nameof(lblHistorico));
        public static string ainda_autoset => Texto(nameof(ainda_autoset));
        public static string ainda_autocalibrando => Texto(nameof(ainda_autocalibrando));
        public static string label_ch1 => Texto(nameof(label_ch1));
        public static string label_ch2 => Texto(nameof(label_ch2));
        public static string label_ch3 => Texto(nameof(label_ch3));
        public static string label_tempo => Texto(nameof(label_tempo));
    }
}
