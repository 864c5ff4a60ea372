using Raven.ScannerDiesel.Core.Base.ViewFramework;
using Raven.ScannerDiesel.Core.ViewModel.Osciloscopio;
using Raven.ScannerDiesel.Core.ViewsXF.Framework;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ViewMapping = Raven.ScannerDiesel.Core.ViewsXF.Base.FormViewMappingAttribute;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio {
  [ViewMapping(typeof(IOscDialogoEscalaTensaoView))]
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class OscDialogoEscalaTensao: XFDialogBase, IOscDialogoEscalaTensaoView {
    public OscDialogoEscalaTensao() {
      // Builds the controls from the compiled XAML layout; named elements stay null until this
      // call returns.
      InitializeComponent();
    }
  }
}
