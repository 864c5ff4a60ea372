/*
 * Keeps a Label's enclosing Cell sized to its text on WPF. Each Text change walks up the parent
 * chain to the nearest Cell and forces it to re-measure.
 */
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.Behaviors
{
    public class WPFLabelFixCellBehavior : Behavior<Label>
    {
        Element element;

        protected override void OnAttachedTo(BindableObject bindable)
        {
            // Stored so the handler can start the parent walk from the label itself.
            element = (Element)bindable;
            bindable.PropertyChanged += Element_PropertyChanged;

        }

        void Element_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Label.TextProperty.PropertyName)
            {
                if (Device.RuntimePlatform == "WPF")
                {
                    var cell = FindCell(element);
                    if (cell != null)
                    {
                        cell.ForceUpdateSize();
                    }
                }
            }
        }

        /// <summary>
        /// Checks one parent per recursive call and returns null at the tree root, so a label
        /// outside any Cell is ignored.
        /// </summary>
        Cell FindCell(Element element)
        {
            if (element.Parent == null)
                return null;

            var cell = element.Parent as Cell;

            if (cell != null)
                return cell;

            return FindCell(element.Parent);
        }

        protected override void OnDetachingFrom(BindableObject bindable)
        {
            bindable.PropertyChanged -= Element_PropertyChanged;
        }
    }
}
