/*
 * Code-behind for a XAML-defined control deriving from BaseTeclado, with its markup compiled at
 * build time.
 */
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml.Controls.Teclados
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class TecladoTipo3: BaseTeclado
    {
        
        public TecladoTipo3()
        {
            // Builds the elements declared in the XAML; named elements are unset until this runs.
            InitializeComponent();
        }
    }
}
