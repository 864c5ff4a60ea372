/*
 * Code-behind for the advanced search view. After loading its XAML, it chains the Y positions of
 * four tabs in a RelativeLayout so they stack upward from the parent's bottom edge.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    [ViewMapping(typeof(IBuscaAvancadaView))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuscaAvancada : XFViewBase, IBuscaAvancadaView
    {
        public BuscaAvancada() 
        {
            // Must run first, because it creates the tab fields used by the constraints below.
            InitializeComponent();

            // tabTodos anchors the chain, with its Y equal to the parent's height.
            RelativeLayout.SetYConstraint(tabTodos,
                Constraint.RelativeToParent(parent => parent.Height));
            // Each tab sits one previous-tab Width above the previous tab: Y 600 with Width 100
            // gives 500. If the previous tab is hidden, its Width is added back, so Y stays 600
            // and no gap is left.
            RelativeLayout.SetYConstraint(tabOtto,
                Constraint.RelativeToView(tabTodos, (parent, relative) => relative.Y - relative.Width + (relative.IsVisible ? 0 : relative.Width)));
            RelativeLayout.SetYConstraint(tabDieselLeve,
                Constraint.RelativeToView(tabOtto, (parent, relative) => relative.Y - relative.Width + (relative.IsVisible ? 0 : relative.Width)));
            RelativeLayout.SetYConstraint(tabDieselPesado,
                Constraint.RelativeToView(tabDieselLeve, (parent, relative) => relative.Y - relative.Width + (relative.IsVisible ? 0 : relative.Width)));
        }
    }
}
