/*
 * Holds the shared parts of the effect routing names and the entry options effect, whose settings
 * are bindable properties stored on each target view rather than on the effect. Names are composed
 * as group, dot, effect name, e.g. "Raven.ScannerDiesel.Effects.EntryOptionsEffect", the same form
 * the other effects spell out literally.
 */
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.Effects
{
	internal class EffectIDs
	{
		/// <summary>
		/// Must equal the resolution group of the platform effects, or lookup by the composed name
		/// fails.
		/// </summary>
		public const string ResolutionGroupName = "Raven.ScannerDiesel.Effects";
		public const string AccessibilityEffect = "AccessibilityEffect";
		public const string EntryOptionsEffect = "EntryOptionsEffect";
		public const string ListItemBackgroundEffect = "ListItemBackgroundEffect";
		public const string PanGestureFixEffect = "PanGestureFixEffect";
		public const string PressedEventEffect = "PressedEventEffect";
		public const string ScrollViewCornerFixEffect = "ScrollViewCornerFixEffect";
	}
	
	public class EntryOptionsEffect : RoutingEffect
	{
		/// <summary>
		/// Stored on the view the effect is attached to, so each entry carries its own option;
		/// defaults to false.
		/// </summary>
		public static readonly BindableProperty UppercaseProperty =
			BindableProperty.Create("Uppercase", typeof(bool), typeof(EntryOptionsEffect), false);

		public static bool GetUppercase(BindableObject view)
		{
			return (bool) view.GetValue(UppercaseProperty);
		}

		public static void SetUppercase(BindableObject view, bool value)
		{
			view.SetValue(UppercaseProperty, value);
		}

		/// <summary>
		/// Defaults to null; the getter's "as string" also yields null for any non-string value.
		/// </summary>
		public static readonly BindableProperty AllowedCharsProperty =
			BindableProperty.Create("AllowedChars", typeof(string), typeof(EntryOptionsEffect), null);

		public static string GetAllowedChars(BindableObject view)
		{
			return view.GetValue(AllowedCharsProperty) as string;
		}

		public static void SetAllowedChars(BindableObject view, string value)
		{
			view.SetValue(AllowedCharsProperty, value);
		}
		
		public static readonly BindableProperty DisableVirtualKeyboardProperty =
			BindableProperty.Create("DisableVirtualKeyboard", typeof(bool), typeof(EntryOptionsEffect), null);

		public static bool GetDisableVirtualKeyboard(BindableObject view)
		{
			return (bool) view.GetValue(DisableVirtualKeyboardProperty);
		}

		public static void SetDisableVirtualKeyboard(BindableObject view, bool value)
		{
			view.SetValue(DisableVirtualKeyboardProperty, value);
		}
		
		/// <summary>
		/// Composes the routing name from the EffectIDs constants instead of a literal string.
		/// </summary>
		public EntryOptionsEffect() : base($"{EffectIDs.ResolutionGroupName}.{EffectIDs.EntryOptionsEffect}")
		{
		}
	}
}
