using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.Effects
{
    public static class ListItemBackgroundExtensions
    {
        /// <summary>
        /// Marca a linha para o fundo alternado do ListItemBackgroundEffect.
        /// </summary>
        public static void SetAlternatingBackground(this View View, bool Alternating)
        {
            ListItemBackgroundEffect.SetAlternatingBackground(View, Alternating);
        }
    }
}
