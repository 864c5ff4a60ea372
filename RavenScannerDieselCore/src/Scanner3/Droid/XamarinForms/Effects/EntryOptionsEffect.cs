/*
 * Applies Android-side entry options to an EditText: it can limit typed characters to an allowed
 * set, force uppercase, and keep the soft keyboard hidden. On attach it saves the control's input
 * type and existing input filters, builds a filter list with one shared AllowedCharsFilter
 * appended, and then applies all three options. Later property changes on the element re-run only
 * the matching update. For a MaskedEntry, a change of Mask also rebuilds the allowed set. On
 * detach it turns off uppercase and keyboard suppression and puts the saved filters back.
 */
using Android.Text;
using Android.Widget;
using NLog;
using Raven.ScannerDiesel.Core.Xaml.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static Raven.ScannerDiesel.Core.Xaml.Effects.EntryOptionsEffect;

[assembly: ExportEffect(typeof(Scanner3.Droid.XamarinForms.Effects.EntryOptionsEffect), Raven.ScannerDiesel.Core.Xaml.Effects.EffectIDs.EntryOptionsEffect)]

namespace Scanner3.Droid.XamarinForms.Effects
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class EntryOptionsEffect : PlatformEffect
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(EntryOptionsEffect).FullName);

        /// <summary>
        /// Saved in OnAttached and put back whenever keyboard suppression is turned off.
        /// </summary>
        private InputTypes originalInputType;

        /// <summary>
        /// Filters the control had before attaching; OnDetached reinstates them.
        /// </summary>
        private IInputFilter[] oldFilters;

        /// <summary>
        /// Base list made of the original filters plus allowedCharsFilter. Uppercase mode installs
        /// a copy of it with an all-caps filter added, so this list itself never holds that filter.
        /// </summary>
        private List<IInputFilter> filters;

        /// <summary>
        /// One instance kept for the whole attachment, so setting AllowedChars or Uppercase on it
        /// takes effect without installing the filters again.
        /// </summary>
        private AllowedCharsFilter allowedCharsFilter;

        protected override void OnAttached()
        {
            var editText = Control as EditText;

            if (editText == null)
            {
                return;
            }

            originalInputType = editText.InputType;
            oldFilters = editText.GetFilters().ToArray();            
            allowedCharsFilter = new AllowedCharsFilter { };
            filters = oldFilters.ToList();
            filters.Add(allowedCharsFilter);

            if (Element is MaskedEntry)
            {
                Element.PropertyChanged += Element_PropertyChanged; ;
            }

            // UpdateAllowedChars only sets properties on the filter. UpdateUppercase is the step
            // that installs the filter array on the control in either branch, so allowed-chars
            // filtering becomes active only once it has run.
            UpdateAllowedChars();
            UpdateUppercase();
            UpdateDisableVirtualKeyboard();
        }

        private void Element_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == MaskedEntry.MaskProperty.PropertyName)
            {
                UpdateAllowedChars();
            }
        }        

        protected override void OnDetached()
        {
            var editText = Control as EditText;

            if (editText == null)
            {
                return;
            }

            // Passing false explicitly resets the filters and the input type whatever the attached
            // properties say. The original filter array then replaces the base list below.
            UpdateUppercase(false);
            UpdateDisableVirtualKeyboard(false);

            if (Element is MaskedEntry)
            {
                Element.PropertyChanged -= Element_PropertyChanged; ;
            }

            editText.SetFilters(oldFilters);
        }

        protected override void OnElementPropertyChanged(PropertyChangedEventArgs args)
        {
            if (args.PropertyName == Raven.ScannerDiesel.Core.Xaml.Effects.EntryOptionsEffect.UppercaseProperty.PropertyName)
            {
                UpdateUppercase();
            }
            else if (args.PropertyName == Raven.ScannerDiesel.Core.Xaml.Effects.EntryOptionsEffect.AllowedCharsProperty.PropertyName)
            {
                UpdateAllowedChars();
            }
            else if (args.PropertyName == Raven.ScannerDiesel.Core.Xaml.Effects.EntryOptionsEffect.DisableVirtualKeyboardProperty.PropertyName)
            {
                UpdateDisableVirtualKeyboard();
            }
        }

        private void UpdateUppercase()
        {
            UpdateUppercase(Raven.ScannerDiesel.Core.Xaml.Effects.EntryOptionsEffect.GetUppercase(Element));
        }

        private void UpdateUppercase(bool uppercase)
        {
            var editText = Control as EditText;

            if (editText == null)
            {
                return;
            }

            // AllowedCharsFilter sits before the all-caps filter, so it sees letters as typed.
            // This flag makes it test their uppercase form, so 'a' passes when only 'A' is
            // allowed.
            allowedCharsFilter.Uppercase = uppercase;

            if (uppercase)
            {
                // Working on a copy keeps the all-caps filter out of the base list, so toggling
                // uppercase repeatedly never stacks up several caps filters.
                var newFilters = filters.ToList();
                newFilters.Add(new InputFilterAllCaps());
                editText.SetFilters(newFilters.ToArray());
            }
            else
            {
                editText.SetFilters(filters.ToArray());
            }
        }

        private void UpdateAllowedChars()
        {
            var allowedChars = Raven.ScannerDiesel.Core.Xaml.Effects.EntryOptionsEffect.GetAllowedChars(Element);

            if (Element is MaskedEntry)
            {
                var mask = ((MaskedEntry)Element).Mask;

                if (mask?.Length > 0)
                {
                    // Every distinct mask character except 'A' is appended, after a leading space
                    // from the Aggregate seed. Example: allowed "0123456789" with mask "AA-99.9"
                    // yields " -9.", giving "0123456789 -9.". A null allowed string plus this text
                    // is just the appended text.
                    allowedChars += mask.ToCharArray().Where(c => c != 'A').Distinct().Aggregate(" ", (c, n) => c + n.ToString());
                }
            }

            // Set on the live filter instance, so it applies to the next input without calling
            // SetFilters.
            allowedCharsFilter.AllowedChars = allowedChars;
        }

        private void UpdateDisableVirtualKeyboard()
        {
            UpdateDisableVirtualKeyboard(Raven.ScannerDiesel.Core.Xaml.Effects.EntryOptionsEffect.GetDisableVirtualKeyboard(Element));
        }

        private void UpdateDisableVirtualKeyboard(bool disable)
        {
            var editText = Control as EditText;

            if (editText == null)
            {
                return;
            }

            // When disabled, the input type becomes Null and the soft keyboard is not shown on
            // focus. When enabled, both the input type and the raw input type go back to the value
            // saved in OnAttached.
            editText.InputType = disable ? InputTypes.Null : originalInputType;
            editText.SetRawInputType(disable ? InputTypes.ClassText : originalInputType);
            editText.ShowSoftInputOnFocus = !disable;
        }

        private class AllowedCharsFilter : Java.Lang.Object, IInputFilter
        {
            public string AllowedChars { get; set; }

            public bool Uppercase { get; set; }
            
            public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source,
                                                   int start, int end, Android.Text.ISpanned dest,
                                                   int dstart, int dend)
            {
                // With no allowed set, input passes through unfiltered.
                if (string.IsNullOrEmpty(AllowedChars))
                {
                    return source;
                }

                // A SpannableStringBuilder source is edited in place and returned itself.
                // Characters it keeps stay in their typed case, and the all-caps filter changes
                // them later.
                if (source is Android.Text.SpannableStringBuilder)
                {
                    var builder = (Android.Text.SpannableStringBuilder)source;

                    // Deleting from the end backwards keeps the earlier indices valid. Example:
                    // "a1b" with allowed "1" deletes index 2, then index 0, leaving "1".
                    for (int i = end - 1; i >= start; i--)
                    {
                        var sourceChar = source.CharAt(i);

                        if (Uppercase)
                        {
                            sourceChar = Char.ToUpper(sourceChar);
                        }

                        if (!AllowedChars.Contains(sourceChar))
                        {
                            builder.Delete(i, i + 1);
                        }
                    }
                    return source;
                }
                else
                {
                    // Other sources produce a new string of the allowed characters in order. With
                    // Uppercase on, the upper-cased character is appended, so "a-b" with allowed
                    // "AB" becomes "AB".
                    var builder = new System.Text.StringBuilder();
                    for (int i = start; i < end; i++)
                    {
                        var sourceChar = source.CharAt(i);

                        if (Uppercase)
                        {
                            sourceChar = Char.ToUpper(sourceChar);
                        }

                        if (AllowedChars.Contains(sourceChar))
                        {
                            builder.Append(sourceChar);
                        }
                    }

                    return new Java.Lang.String(builder.ToString());
                }

            }
        }
    }
}
