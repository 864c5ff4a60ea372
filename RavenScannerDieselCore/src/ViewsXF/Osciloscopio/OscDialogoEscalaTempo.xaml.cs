/*
 * Code-behind for a dialog whose XAML is compiled at build time, mapped to
 * IOscDialogoEscalaTempoView.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    [ViewMapping(typeof(IOscDialogoEscalaTempoView))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OscDialogoEscalaTempo : XFDialogBase, IOscDialogoEscalaTempoView
    {

      public OscDialogoEscalaTempo()
      {
         // Builds the XAML-defined content; named elements stay null until this runs.
         InitializeComponent();
      }
    }
}
