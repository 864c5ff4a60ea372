using Raven.ScannerDiesel.Core.Globais;
using Raven.ScannerDiesel.Core.Presenters;
using Raven.ScannerDiesel.Core.Presenters.Osciloscopio;
using Raven.ScannerDiesel.Core.Utils;
using Raven.ScannerDiesel.Core.ViewsXF.FuncoesEspeciais;
using Raven.ScannerDiesel.Core.ViewsXF.Geral;
using Raven.ScannerDiesel.Core.ViewsXF.Graficos;
using Raven.ScannerDiesel.Core.ViewsXF.Graficos.PlotGraphs;
using Raven.ScannerDiesel.Core.ViewsXF.MsgBox;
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
        /// The measurement type has no backing field and is stored only in the tpMedicao label's
        /// text.
        /// </summary>
        public String cabTpMedicao
        {
            get { return tpMedicao.Text; }
            set { tpMedicao.Text = value; }
        }
        #endregion

        public OscGuiaTesteCompressao()
        {
            // InitializeComponent creates tpMedicao from the XAML, so cabTpMedicao can only be
            // read or set after this call.
            InitializeComponent();
        }
    }
}
