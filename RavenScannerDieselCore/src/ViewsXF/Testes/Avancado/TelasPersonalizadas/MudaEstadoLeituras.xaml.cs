/*
 * Xamarin.Forms page, mapped to a view interface, whose code-behind builds its compiled XAML and
 * lets callers scroll its list of states to a given item.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas;
using Raven.ScannerDiesel.Core.Xaml;
using Raven.ScannerDiesel.Core.Xaml.Effects;
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Raven.ScannerDiesel.Core.Model;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IMudaEstadoLeiturasView))]
    public partial class MudaEstadoLeituras : XFViewBase, IMudaEstadoLeiturasView
    {
        public MudaEstadoLeituras()
        {
            // Creates the XAML-declared controls, including listviewEstados, so it must run before
            // ScrollListaEstados is called.
            InitializeComponent();
        }

        public void ScrollListaEstados(object item)
        {
            // Moves the item to the top of the visible list, without animation.
            listviewEstados.ScrollTo(item, ScrollToPosition.Start, false);                        
        }
    }
}
