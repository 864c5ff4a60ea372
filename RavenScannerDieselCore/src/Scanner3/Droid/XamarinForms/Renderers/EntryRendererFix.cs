using System;
using System.ComponentModel;
using Android.Content;
using NLog;
using Java.Lang;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Android.Text;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Graphics;
using Android.Widget;
using Raven.ScannerDiesel.Core;
using FormsEntryRenderer = Xamarin.Forms.Platform.Android.EntryRenderer;

[assembly: ExportRenderer(typeof(Entry), typeof(Scanner3.Droid.XamarinForms.Renderers.EntryRendererFix))]

namespace Scanner3.Droid.XamarinForms.Renderers
{
    /// <summary>
    /// Entry renderer that removes the native background, logs text edits and keeps the cursor
    /// after the last character.
    /// </summary>
    public class EntryRendererFix : FormsEntryRenderer
    {
        /// <summary>
        /// Only logs at Debug level; it never changes the text.
        /// </summary>
        private class TextWatcher : Java.Lang.Object, ITextWatcher
        {
            private static readonly NLog.Logger logger = NLog.LogManager.GetLogger(typeof(TextWatcher).FullName);
            private EntryRendererFix owner;

            public TextWatcher(EntryRendererFix owner)
            {
                this.owner = owner;
            }

            public void AfterTextChanged(IEditable s)
            {
            }

            public void BeforeTextChanged(ICharSequence s, int start, int count, int after)
            {
                logger.Debug("\"{0}\" start: {1} count: {2} after: {3}", s.ToString(), start, count, after);
            }

            public void OnTextChanged(ICharSequence s, int start, int before, int count)
            {
                logger.Debug("\"{0}\" start: {1} before: {2} count: {3}", s.ToString(), start, before, count);
            }
        }

        private TextWatcher watcher;

        public EntryRendererFix(Android.Content.Context context) : base(context)
        {
            // One watcher is created per renderer and attached in OnElementChanged.
            watcher = new TextWatcher(this);
        }


        /// <summary>
        /// Handle Element change event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Control can be null here, so the background and watcher are applied only once it
            // exists.
            if (Control != null)
            {
                //Remove background
                Control.SetBackgroundResource(0);

                //Add our watcher to log text changes
                Control.AddTextChangedListener(watcher);
            }
        }


        /// <summary>
        /// Handle Element property changes
        /// </summary>
        /// <param name="sender">The sender (element)</param>
        /// <param name="e">Event arguments</param>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            // The Text property is handled here and does not reach base, so base never resets the
            // text or the cursor for it.
            if (e.PropertyName == Entry.TextProperty.PropertyName)
            {
                // Skipping equal text avoids rewriting the control, which would fire the watcher
                // and move the cursor on every echo of typed input.
                if (Control.Text != Element.Text)
                {
                    Control.Text = Element.Text;

                    //Keep the cursor at the end of the text
                    if (Control.IsFocused)
                    {
                        // A selection at Text.Length puts the cursor after the last character. For
                        // example, "123" gives position 3, so new input is appended.
                        Control.SetSelection(Control.Text.Length);
                    }
                }
            }
            else
            {
                base.OnElementPropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Handle focus request
        /// </summary>
        /// <param name="sender">The entry element</param>
        /// <param name="e">Event arguments with focus flag</param>
        protected override void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            //if MaskedEntry does not have an configured request focus flag we sel the cursor
            //to end of line to avoid overwriting characters
            if (Control == null) return;
            // The request is reported handled at once, even though the focus change happens later
            // on the UI thread.
            e.Result = true;

            if (e.Focus)
            {
                // The work is posted, so the control may have been disposed by the time it runs;
                // hence the Handle check.
                Aplicativo.Instance.RunOnUIThread(() =>
                {
                    if (Control == null || Control.Handle == IntPtr.Zero) return;

                    var trigger = Control as IPopupTrigger;
                    if (trigger != null)
                    {
                        trigger.ShowPopupOnFocus = true;
                    }

                    var c = Control;
                    if (c == null) return;

                    c.RequestFocus();

                    // A masked entry places the cursor itself, so the end-of-text selection is
                    // skipped.
                    if (this is MaskedEntryRenderer)
                    {
                        ((MaskedEntryRenderer)this).SetSelectionOnFocus();
                        return;
                    }


                    //we need to repeat the setting of selection because Xamarin Forms renderer has a bug that
                    //it will escapses the magix process, when the current base.Control value is empty string
                    c.SetSelection(c.Text.Length);

                });
            }
            else
            {
                // Losing focus is applied directly, without posting to the UI thread.
                Control.ClearFocus();
            }
        }

    }
}
