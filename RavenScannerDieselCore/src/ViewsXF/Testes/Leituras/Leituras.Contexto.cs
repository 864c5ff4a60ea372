/*
 * Ties the Leituras page to its view interfaces: the IXFView binding context forwards to
 * Xamarin.Forms, and a runtime loader builds the page from XAML.
 */
using NLog;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Presenter.Testes.Leituras;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Leituras
{
    public partial class Leituras : LeiturasViewBase, ILeiturasView, IXFSubView, ISubView, IView, IXFView
    {
        object IXFView.BindingContext
        {
            // Casting to BindableObject reaches the Forms property instead of recursing into this
            // explicit member.
            get => ((BindableObject)this).BindingContext;
            set => ((BindableObject)this).BindingContext = value;
        }


        private void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(Leituras));
            // Must follow LoadFromXaml, because "lstLeituras" exists only once the XAML is loaded.
            lstLeituras = this.FindByName<Raven.ScannerDiesel.Core.Xaml.Controls.ListViewEx>("lstLeituras");
        }
    }
}
