/*
 * Draws a column chart of readings sent by the device on a subview inside the
 * EfetuarAjustePresenter view, using OxyPlot. The constructor builds one PlotModel with a left
 * value axis, a bottom category axis and one column series, and keeps references to them.
 * ProcessaComando refills those same objects for each command instead of rebuilding the model.
 * Continuar acknowledges the chart to the protocol and shows the waiting message.
 */
namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas {
	using Kernel;
	using Model;
	using OxyPlot;
	using OxyPlot.Axes;
	using OxyPlot.Series;
	using Services;
	using System;
	using System.Threading.Tasks;
	using System.Windows;
	using ViewsXF;
	using ViewsXF.Testes.Avancado.Telas;

	public class GraficoBarrasPresenter : BaseXFSubViewPresenter<IGraficoBarrasView>, IContinuarHandler {
		private String _Titulo;
		private PlotModel _Model;
		private LinearAxis yAxis;
		private CategoryAxis xAxis;
		private ColumnSeries serie;
		/// <summary>
		/// Read by the axis label formatter lambda each time labels are drawn, so it reflects the
		/// unit set by the latest ProcessaComando.
		/// </summary>
		String unidade;

		public String Titulo {
			get { return _Titulo; }
			set { ChangeProperty(ref _Titulo, value, "Titulo"); }
		}
		public PlotModel Model {
			get { return _Model; }
			set { ChangeProperty(ref _Model, value, "Model"); }
		}
		public AsyncDelegateCommand ContinuarCommand {
			get;
			set;
		}
		protected override ISubViewHost Host {
			get { return Aplicativo.GetPresenter<EfetuarAjustePresenter>().View; }
		}

		public GraficoBarrasPresenter(Aplicativo Aplicativo) : base(Aplicativo) {
			ContinuarCommand = new AsyncDelegateCommand(OnContinuar);
			this.Model = new PlotModel { Background = OxyColors.White };
			// The extra gridline at 0 draws a solid black baseline that separates negative columns
			// from positive ones.
			this.Model.Axes.Add(yAxis = new LinearAxis { Position = AxisPosition.Left, TickStyle = TickStyle.Outside, MinorTickSize = 10, MaximumPadding = 0.07, ExtraGridlines = new Double[1] { 0 }, ExtraGridlineColor = OxyColors.Black, ExtraGridlineThickness = 1, ExtraGridlineStyle = LineStyle.Solid, LabelFormatter = d => String.Format("{0} " + unidade, d) });
			this.Model.Axes.Add(xAxis = new CategoryAxis { Position = AxisPosition.Bottom });
			serie = new ColumnSeries { FillColor = OxyColor.FromRgb(0, 30, 181), };
			this.Model.Series.Add(serie);
		}
		private Task OnContinuar() {
			BluetoothService service = Aplicativo.GetService<BluetoothService>();
			service.Protocolo.AjusteBarGrafOK();
			return Aplicativo.GetPresenter<MessagePresenter>().ShowAguarde();
		}
		public Task ProcessaComando(String Argumentos) {
			// Resets the bottom padding for each chart. It is raised again only if a negative
			// result appears.
			yAxis.MinimumPadding = 0;
			xAxis.Labels.Clear();
			serie.Items.Clear();
			IStringsService stringsService = Aplicativo.GetService<IStringsService>();
			// "_" separates the fields: [1] is the hex reading count, [2] the hex unit index, and
			// [3] a "~" list made of the title index and then one "description#result" pair per
			// reading. For example, "G_2_1_A~3#64~4#FFFFFFF6" gives two columns, 100 and -10, with
			// title key Prefixo + "textos_10". The title stays a key, while the unit and
			// descriptions are looked up as text.
			String[] partes = Argumentos.Split('_');
			Int32 qtdLeituras = Convert.ToInt32(partes[1], 16);
			unidade = stringsService.GetString(Dados.Instance.Prefixo + "unidades_" + Convert.ToInt32(partes[2], 16).ToString());
			serie.LabelFormatString = "{0} " + unidade;
			partes = partes[3].Split('~');
			Titulo = Dados.Instance.Prefixo + "textos_" + Convert.ToInt32(partes[0], 16).ToString();
			// The count in partes[1] must not exceed the number of pairs after the title, or
			// partes[i] goes out of range.
			for (Int32 i = 1; i <= qtdLeituras; i++) {
				String[] partesLeitura = partes[i].Split('#');
				String descricao = stringsService.GetString(Dados.Instance.Prefixo + "leituras_descricao_" + Convert.ToInt32(partesLeitura[0], 16).ToString());
				Int32 resultado = Convert.ToInt32(partesLeitura[1], 16);
				serie.Items.Add(new ColumnItem { Value = resultado });
				xAxis.Labels.Add(descricao);
				// Any negative result adds 1% of the range below the lowest value, so the lowest
				// column is not flush with the plot edge.
				if (resultado < 0) {
					yAxis.MinimumPadding = 0.01;
				}
			}
			// Passing true makes OxyPlot re-read the series data before it redraws.
			this.Model.InvalidatePlot(true);
			return ShowView();
		}
	}
}
