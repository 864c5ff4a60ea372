/*
 * Code-behind for a compiled Xamarin.Forms XAML view mapped to IModoPromiscuoView, which loads its
 * markup and exposes the page binding context through IXFView.
 */
using Raven.ScannerDiesel.Core.Presenter.Desenvolvimento;
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Desenvolvimento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IModoPromiscuoView))]
    [ManualSizing]
    public partial class ModoPromiscuo : XFViewBase, IModoPromiscuoView, IXFView
    {
        public ModoPromiscuo()
        {
            // Builds the controls declared in the XAML, so nothing may use named elements before
            // this call.
            InitializeComponent();
        }

        /// <summary>
        /// Forwards to the base BindingContext, so code holding only an IXFView sets the same data
        /// that the XAML bindings read.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
