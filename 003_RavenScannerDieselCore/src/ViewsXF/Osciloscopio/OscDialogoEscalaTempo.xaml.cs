using Xamarin.Forms;
using Raven.ScannerDiesel.Core.Views.Base;
using Raven.ScannerDiesel.Core.Models.Base;
using Xamarin.Forms.Xaml;
using Raven.ScannerDiesel.Core.Utils;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    [ViewMapping(typeof(IOscDialogoEscalaTempoView))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OscDialogoEscalaTempo : XFDialogBase, IOscDialogoEscalaTempoView
    {

      public OscDialogoEscalaTempo()
      {
         // Builds the XAML-defined controls; named elements stay null until this call runs.
         InitializeComponent();
      }
    }
}
