/*
 * Sets the background drawable of a list item's native view from three attached properties:
 * selected, alternating, and whether alternating backgrounds are used. It runs on attach and again
 * whenever one of those three properties changes. Detaching does nothing, so the last background
 * set stays on the view.
 */
using NLog;
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportEffect(typeof(Scanner3.Droid.XamarinForms.Effects.ListItemBackgroundEffect), Raven.ScannerDiesel.Core.Xaml.Effects.EffectIDs.ListItemBackgroundEffect)]

namespace Scanner3.Droid.XamarinForms.Effects
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class ListItemBackgroundEffect : PlatformEffect
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(ListItemBackgroundEffect).FullName);

        protected override void OnAttached()
        {
            UpdateBackground();
        }

        protected override void OnDetached()
        {                       
        }

        protected override void OnElementPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (args.PropertyName == Raven.ScannerDiesel.Core.Xaml.Effects.ListItemBackgroundEffect.AlternatingBackgroundProperty.PropertyName
                || args.PropertyName == Raven.ScannerDiesel.Core.Xaml.Effects.ListItemBackgroundEffect.SelectedProperty.PropertyName
                || args.PropertyName == Raven.ScannerDiesel.Core.Xaml.Effects.ListItemBackgroundEffect.UseAlternatingBackgroundProperty.PropertyName)
            {
                UpdateBackground();
            }
        }

        private void UpdateBackground()
        {
            // Falls back to the Container when the element has no native Control; if neither
            // exists, nothing is changed.
            var view = Control ?? Container;

            if (view != null)
            {
                var selected = Raven.ScannerDiesel.Core.Xaml.Effects.ListItemBackgroundEffect.GetSelected(Element);
                var alternating = Raven.ScannerDiesel.Core.Xaml.Effects.ListItemBackgroundEffect.GetAlternatingBackground(Element);
                var useAlternating = Raven.ScannerDiesel.Core.Xaml.Effects.ListItemBackgroundEffect.GetUseAlternatingBackground(Element);

                var renderer = Element is VisualElement visualElement ? Platform.GetRenderer(visualElement) : null;

                // Selected takes precedence over all alternating settings. Only when the item is
                // not selected does useAlternating decide between clearing the background and
                // picking an alternate drawable.
                if (selected)
                {
                    view.SetBackgroundResource(Resource.Drawable.ListItemSelected);
                }
                else if (!useAlternating)
                {
                    // Resource id 0 removes any background drawable from the view.
                    view.SetBackgroundResource(0);
                    logger.Debug("Atualizando background");
                }
                else
                {
                    // The alternating flag picks between the two drawables: true gives
                    // ListItemAlt1 and false gives ListItemAlt2, so neighbouring rows can differ
                    // when their flags alternate.
                    view.SetBackgroundResource(alternating ? Resource.Drawable.ListItemAlt1 : Resource.Drawable.ListItemAlt2);
                    logger.Debug("Atualizando background alternativo");
                }
            }
        }
    }
}
