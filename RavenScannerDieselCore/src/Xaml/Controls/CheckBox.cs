/*
 * Templated check box whose tap proposes the inverse of IsChecked and applies it only if no
 * CheckedChanging handler cancels.
 */
using System;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    /// <summary>
    /// Caixa de marcação com texto; o estilo (CheckBoxes.xaml) desenha a caixa e um toque inverte
    /// IsChecked.
    /// </summary>
    public class CheckBox : TemplatedView
    {
        /// <summary>
        /// Two-way, so a tap that is not cancelled writes back to the bound source.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(CheckBox), null);

        public CheckBox()
        {
            var toque = new TapGestureRecognizer();
            toque.Tapped += (s, e) =>
            {
                // If a handler sets CancelChange, IsChecked stays as it was and no property change
                // fires; setting IsChecked from code or a binding bypasses CheckedChanging.
                var args = new CheckedChangingEventArgs(!IsChecked);
                CheckedChanging?.Invoke(this, args);
                if (!args.CancelChange)
                    IsChecked = args.Value;
            };
            GestureRecognizers.Add(toque);
        }

        /// <summary>
        /// Raised by a tap before IsChecked changes.
        /// </summary>
        public event EventHandler<CheckedChangingEventArgs> CheckedChanging;

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
