/*
 * A tappable view that works as a toggle. Tapping it copies ToggleValue into ToggleProperty.
 * Whenever either property changes, the read-only Toggled flag is recomputed as whether the two
 * values are equal, and pushed out to its binding source. The view's binding context is also
 * passed down to its content.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Tab : ContentView
    {

        public static readonly BindableProperty TogglePropertyProperty = BindableProperty.Create("ToggleProperty", typeof(object), typeof(Tab), default(object), BindingMode.OneWay, propertyChanged: TogglePropertyChanged);

        public static readonly BindableProperty ToggleValueProperty = BindableProperty.Create("ToggleValue", typeof(object), typeof(Tab), default(object), BindingMode.TwoWay, propertyChanged: TogglePropertyChanged);

        /// <summary>
        /// OneWayToSource sends the computed flag out to the bound source; values set on that
        /// source never flow back into the view.
        /// </summary>
        public static readonly BindableProperty ToggledProperty = BindableProperty.Create("Toggled", typeof(bool), typeof(Tab), default(object), BindingMode.OneWayToSource);

        public Tab()
        {
            InitializeComponent();
            var tap = new TapGestureRecognizer();
            tap.Tapped += Control_Tapped;
            GestureRecognizers.Add(tap);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Content inherits the view's context only when it has none of its own, so a context
            // set directly on Content is kept.
            if (Content != null && Content.BindingContext == null)
            {
                Content.BindingContext = BindingContext;
            }
        }

        private void Control_Tapped(object sender, EventArgs e)
        {
            // Writing ToggleProperty fires the shared change callback, which recomputes Toggled
            // straight after the tap.
            ToggleProperty = ToggleValue;
        }

        public object ToggleProperty
        {
            get => GetValue(TogglePropertyProperty);
            set => SetValue(TogglePropertyProperty, value);
        }

        public object ToggleValue
        {
            get => GetValue(ToggleValueProperty);
            set => SetValue(ToggleValueProperty, value);
        }

        public object Toggled
        {
            get => (bool)GetValue(ToggledProperty);
            private set => SetValue(ToggledProperty, value);
        }

        /// <summary>
        /// Uses ToggleProperty's own Equals, so boxed values compare by value: 2 against 2 gives
        /// true.
        /// </summary>
        void TogglePropertyChanged()
        {
            // A null ToggleProperty yields false here.
            Toggled = ToggleProperty?.Equals(ToggleValue) ?? false;
        }

        /// <summary>
        /// Both ToggleProperty and ToggleValue register this callback. It forwards to the instance
        /// method and does nothing when the bindable is not a Tab.
        /// </summary>
        static void TogglePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var button = bindable as Tab;
            button?.TogglePropertyChanged();
        }
    }
}
