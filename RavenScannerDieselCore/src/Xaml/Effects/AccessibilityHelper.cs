/*
 * Declares an attached bool property any bindable object can carry, read and written through the
 * static get and set pair XAML expects.
 */
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.Effects {
	public static class AccessibilityHelper {
		public static bool GetHideFromAccessibility(BindableObject view) => (bool)view.GetValue(HideFromAccessibilityProperty);
		public static void SetHideFromAccessibility(BindableObject view, bool value) => view.SetValue(HideFromAccessibilityProperty, value);
		/// <summary>
		/// Objects never set read the default, false.
		/// </summary>
		public static readonly BindableProperty HideFromAccessibilityProperty = BindableProperty.CreateAttached("HideFromAccessibility", typeof(bool), typeof(AccessibilityHelper), false);
	}
}
