/*
 * Builds the page from compiled markup, then gives each of its four lists an item template, three
 * from factory methods and one through a cell callback.
 */
using Raven.ScannerDiesel.Core.Utils;
using Xamarin.Forms;
using DLToolkit.Forms.Controls;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    [ViewMapping(typeof(IOscAbrirReferenciaView))]
    [XamlCompilation (XamlCompilationOptions.Compile)]
    
    public partial class OscAbrirReferencia : XFViewBase, IOscAbrirReferenciaView
    {

        public OscAbrirReferencia () : base ()
        {
            // Must run first, since it creates the list controls the next lines use.
            InitializeComponent ();
            lstMarca.ItemTemplate = CriarTemplateReferenciaMarca ();
            lstModelo.ItemTemplate = CriarTemplateReferenciaModelo ();
            lstDados.ItemTemplate = CriarTemplateReferencia ();
            // Passes the factory itself, so a cell is created each time one is needed.
            lstDadosOnline.ItemTemplate = new DataTemplate (CriarCelulaReferencia);
            
        }
       

    }
}
