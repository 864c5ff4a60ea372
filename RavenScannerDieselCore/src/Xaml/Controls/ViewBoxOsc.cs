/*
 * ViewBoxOsc derives from ViewBox and adds nothing, while ViewCellFix adds two plain settable
 * properties to ViewCell.
 */
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    public class ViewBoxOsc : ViewBox
    {
        public ViewBoxOsc()
        {
        }
    }

    public class ViewCellFix : ViewCell
    {
        public int RootLevelWPF { get; set; }
        public double MinHeightWPF { get; set; }
    }
}
