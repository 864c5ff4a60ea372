/*
 * Xamarin.Forms page implementing IAtuadorAjusteView, with its XAML layout compiled ahead of time.
 */
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas
{
   [ViewMapping(typeof(IAtuadorAjusteView))]
   [XamlCompilation(XamlCompilationOptions.Compile)]   
   public partial class AtuadorAjuste : XFViewBase, IAtuadorAjusteView
   {
      public AtuadorAjuste()
      {
         InitializeComponent();
      }

      /// <summary>
      /// The explicit IXFView member reads and writes the page's own Xamarin.Forms BindingContext,
      /// so a context set through the interface binds this page directly.
      /// </summary>
      object IXFView.BindingContext
      {
         get { return base.BindingContext; }
         set { base.BindingContext = value; }
      }
   }
}
