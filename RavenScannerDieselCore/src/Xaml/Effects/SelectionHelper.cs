/*
 * Derives a per-view Selected flag from two attached values. Changing either SelectedItem or
 * ExpectedValue calls UpdateSelection, which compares the two with the default object equality
 * comparer and writes the result into ListItemBackgroundEffect.Selected. ListItemBackgroundEffect
 * itself only stores three attached flags on each view: whether alternating backgrounds apply,
 * whether this item is an alternate one, and whether it is selected.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.Effects
{
	public static class SelectionHelper
	{
		/// <summary>
		/// Setting either property recomputes Selected from both current values, so they may be set
		/// in any order.
		/// </summary>
		public static BindableProperty SelectedItemProperty = BindableProperty.CreateAttached("SelectedItem", typeof(object),
			typeof(SelectionHelper),
			defaultValue: null, propertyChanged: UpdateSelection);
		
		public static BindableProperty ExpectedValueProperty = BindableProperty.CreateAttached("ExpectedValue", typeof(object),
			typeof(SelectionHelper),
			defaultValue: null, propertyChanged: UpdateSelection);
		
		public static object GetSelectedItem(BindableObject view)
		{
			return view.GetValue(SelectedItemProperty);
		}

		public static void SetSelectedItem(BindableObject view, object value)
		{
			view.SetValue(SelectedItemProperty, value);
		}
		
		public static object GetExpectedValue(BindableObject view)
		{
			return view.GetValue(ExpectedValueProperty);
		}

		public static void SetExpectedValue(BindableObject view, object value)
		{
			view.SetValue(ExpectedValueProperty, value);
		}

		/// <summary>
		/// Ignores the passed old and new values and rereads both properties. Example: SelectedItem
		/// "A" and ExpectedValue "A" give Selected true; changing SelectedItem to "B" gives false.
		/// Two nulls compare equal, so clearing both leaves Selected true.
		/// </summary>
		private static void UpdateSelection(BindableObject view, object oldValue, object newValue)
		{
			ListItemBackgroundEffect.SetSelected(view, EqualityComparer<object>.Default.Equals(GetSelectedItem(view), GetExpectedValue(view)));
		}
	}

	public class ListItemBackgroundEffect : RoutingEffect
	{
		/// <summary>
		/// Defaults to true, unlike the other two flags here, which default to false.
		/// </summary>
		public static readonly BindableProperty UseAlternatingBackgroundProperty =
			BindableProperty.CreateAttached("UseAlternatingBackground", typeof(bool), typeof(ListItemBackgroundEffect),
				true);

		public static bool GetUseAlternatingBackground(BindableObject view)
		{
			return (bool) view.GetValue(UseAlternatingBackgroundProperty);
		}

		public static void SetUseAlternatingBackground(BindableObject view, bool value)
		{
			view.SetValue(UseAlternatingBackgroundProperty, value);
		}
		
		/// <summary>
		/// Only stored; no change handler is attached, so setting it triggers nothing in this code.
		/// </summary>
		public static readonly BindableProperty AlternatingBackgroundProperty =
			BindableProperty.CreateAttached("AlternatingBackground", typeof(bool), typeof(ListItemBackgroundEffect),
				false);

		public static bool GetAlternatingBackground(BindableObject view)
		{
			return (bool) view.GetValue(AlternatingBackgroundProperty);
		}

		public static void SetAlternatingBackground(BindableObject view, bool value)
		{
			view.SetValue(AlternatingBackgroundProperty, value);
		}
		
		/// <summary>
		/// Written by SelectionHelper.UpdateSelection; a direct set is overwritten the next time
		/// either helper property changes.
		/// </summary>
		public static readonly BindableProperty SelectedProperty =
			BindableProperty.CreateAttached("Selected", typeof(bool), typeof(ListItemBackgroundEffect),
				false);

		public static bool GetSelected(BindableObject view)
		{
			return (bool) view.GetValue(SelectedProperty);
		}

		public static void SetSelected(BindableObject view, bool value)
		{
			view.SetValue(SelectedProperty, value);
		}
		
		public ListItemBackgroundEffect() : base($"{EffectIDs.ResolutionGroupName}.{EffectIDs.ListItemBackgroundEffect}")
		{
		}
	}
}
