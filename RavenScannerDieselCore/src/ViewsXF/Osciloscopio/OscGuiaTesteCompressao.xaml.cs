/*
 * Code-behind for a XAML page that exposes the text of its tpMedicao element to the view interface
 * through one string property.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(IOscGuiaTesteCompressaoView))]
    public partial class OscGuiaTesteCompressao : XFViewBase, IOscGuiaTesteCompressaoView
    {
        #region Propriedades da View
        /// <summary>
        /// Keeps no copy of the text: reads and writes go straight to the element.
        /// </summary>
        public String cabTpMedicao
        {
            get { return tpMedicao.Text; }
            set { tpMedicao.Text = value; }
        }
        #endregion

        public OscGuiaTesteCompressao()
        {
            // Creates tpMedicao, so cabTpMedicao only works once this has run.
            InitializeComponent();
        }
    }
}
