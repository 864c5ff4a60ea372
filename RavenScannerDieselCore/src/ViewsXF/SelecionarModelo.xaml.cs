/*
 * Page code-behind that loads its compiled XAML, pulses a list's refresh state whenever its items
 * source changes, and exposes its binding context through IXFView.
 */
using System.ComponentModel;
using Raven.ScannerDiesel.Core.Presenter;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(ISelecionarModeloView))]
    public partial class SelecionarModelo : XFViewBase, ISelecionarModeloView
    {
        public SelecionarModelo()
        {
            InitializeComponent();
        }

        private void ListViewEx_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only an ItemsSource change triggers the refresh; other property changes are ignored.
            if (e.PropertyName == ItemsView<Cell>.ItemsSourceProperty.PropertyName)
            {
                var lv = (ListView)sender;
                // Calling BeginRefresh and then EndRefresh at once turns the refreshing state on
                // and straight off again.
                lv.BeginRefresh();
                lv.EndRefresh();
            }
        }

        /// <summary>
        /// Explicit implementation, so code that holds the page as IXFView reads and writes the
        /// page's own BindingContext.
        /// </summary>
        object IXFView.BindingContext
        {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
