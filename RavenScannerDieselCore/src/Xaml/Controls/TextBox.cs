/*
 * MaskedTextBox variant that adds IsPassword and MaxLength and copies each change onto the inner
 * Entry named "txt".
 */
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    /// <summary>
    /// Caixa de texto sem máscara: a <see cref="MaskedTextBox"/>, com senha e tamanho máximo.
    /// </summary>
    public class TextBox : MaskedTextBox
    {
        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(TextBox), false,
            propertyChanged: (b, o, n) => ((TextBox)b).Entrada.IsPassword = (bool)n);

        /// <summary>
        /// Defaults to int.MaxValue; the callback runs only on a change, so the Entry keeps its own
        /// default until MaxLength is set.
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(TextBox), int.MaxValue,
            propertyChanged: (b, o, n) => ((TextBox)b).Entrada.MaxLength = (int)n);

        /// <summary>
        /// Looked up on every access; with no Entry named "txt" in the content it returns null and
        /// the property callbacks throw.
        /// </summary>
        private Entry Entrada => this.FindByName<Entry>("txt");

        public bool IsPassword
        {
            get => (bool)GetValue(IsPasswordProperty);
            set => SetValue(IsPasswordProperty, value);
        }

        public int MaxLength
        {
            get => (int)GetValue(MaxLengthProperty);
            set => SetValue(MaxLengthProperty, value);
        }
    }
}
