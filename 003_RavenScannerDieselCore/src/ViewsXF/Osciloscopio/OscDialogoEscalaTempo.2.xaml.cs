using Raven.ScannerDiesel.Utils.XamarinForms.Forms;
using Raven.ScannerDiesel.Utils.XamarinForms.Forms.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Raven.ScannerDiesel.Application;
using Raven.ScannerDiesel.Utils.Basic;
using Raven.ScannerDiesel.Utils.XamarinForms;
using Raven.ScannerDiesel.Utils.XamarinForms.Maui;
using Raven.ScannerDiesel.Utils.XamarinForms.Forms;
using Raven.ScannerDiesel.Utils.XamarinForms.Forms.Controls;
using Raven.ScannerDiesel.Utils.XamarinForms.Forms.Pages;
using Raven.ScannerDiesel.Utils.XamarinForms.Forms.ViewModels;
using Raven.ScannerDiesel.Utils.XamarinForms.UWP;
using Raven.ScannerDiesel.BLL;
using Raven.ScannerDiesel.BLL.Helpers;
using Raven.ScannerDiesel.BLL.Models;
using Raven.ScannerDiesel.Core.ViewModelsXF;
using Raven.ScannerDiesel.Core.ViewHolders;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IOscDialogoEscalaTempoView))]
    public partial class OscDialogoEscalaTempo: XFDialogBase, IOscDialogoEscalaTempoView {

        public OscDialogoEscalaTempo() : base() {
            
            // Builds the controls declared in the XAML; nothing may touch named elements before
            // this call.
            InitializeComponent();
        }
    
    
        /// <summary>
        /// Routes the interface's BindingContext to the page's own property, so a view model
        /// assigned through IXFView reaches the XAML bindings.
        /// </summary>
        object IXFView.BindingContext { get => this.BindingContext; set => this.BindingContext=value; }
    }
}
