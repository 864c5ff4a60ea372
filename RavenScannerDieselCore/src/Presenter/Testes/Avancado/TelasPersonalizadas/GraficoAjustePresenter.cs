/*
 * Shows up to four live charts for one step of an adjustment, driven by text commands that arrive
 * through ProcessarComando. A "Cfg" message sets the text key, the chart count and whether cancel
 * is allowed. Each "Ini" message fills the next chart slot from a parsed Leitura and records it in
 * Leituras, and the view is shown once as many distinct readings as charts have arrived. "Lt"
 * messages then push values to the chart at that reading's position in Leituras. Continue and
 * cancel send the command prefix plus a suffix and show the waiting screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Model.TelasPersonalizadasAjustes;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas;

namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas
{
	using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
	/// <summary>
	/// The same constant given to the attribute also prefixes each command this presenter sends.
	/// </summary>
	[ComandoAjuste(ComandoGraficoAjuste)]
	public class GraficoAjustePresenter : TelaBasePresenter<IGraficoAjusteView>
	{
		private const string ComandoGraficoAjuste = "[GraficoAjuste]";

		private string _Texto;
		private ObservableCollection<ItemGraficoAjuste> _ItemsGrafico;
		private bool _BotaoCancelar;

		/// <summary>
		/// Readings in the order they were configured; a reading's index here is the index of its
		/// chart in ItemsGrafico, which is how "Ini" and "Lt" agree on slots. It is created only by
		/// "Cfg", so "Cfg" must arrive first.
		/// </summary>
		private List<Leitura> Leituras;

		DialogoConfirmarPresenter dialogoConfirmarCancelar;

		/// <summary>
		/// Chart count from "Cfg"; when Leituras reaches this size the view is shown.
		/// </summary>
		private int quantidadeGraficos;
		public string Texto
		{
			get
			{
				return _Texto;
			}
			set
			{
				ChangeProperty(ref _Texto, value);
			}
		}

		public ObservableCollection<ItemGraficoAjuste> ItemsGrafico
		{
			get
			{
				return _ItemsGrafico;
			}
			set
			{
				ChangeProperty(ref _ItemsGrafico, value);
			}
		}

		public bool BotaoCancelar
		{
			get
			{
				return _BotaoCancelar;
			}
			set
			{
				ChangeProperty(ref _BotaoCancelar, value);
			}
		}

		public GraficoAjustePresenter(Aplicativo Aplicativo) : base(Aplicativo)
		{
			ContinuarCommand = new AsyncDelegateCommand(OnContinuar);
			// Cancel can run only while BotaoCancelar is true, and that flag comes from the last
			// "Cfg" field.
			CancelarCommand = new AsyncDelegateCommand(OnCancelar, () => BotaoCancelar);

			// Slots are fixed at four and "Ini" fills them at index Leituras.Count, so the chart
			// count is expected to be at most four.
			ItemsGrafico = new ObservableCollection<ItemGraficoAjuste>
			{
				new ItemGraficoAjuste(),
				new ItemGraficoAjuste(),
				new ItemGraficoAjuste(),
				new ItemGraficoAjuste()
			};
		}

		private async Task OnCancelar()
		{
			var stringsService = Aplicativo.GetService<IStringsService>();

			string ChaveDialogo;
			var Ajuste = Aplicativo.GetPresenter<EfetuarAjustePresenter>().Ajuste;

			// The current adjustment's group picks the string key for the confirmation question;
			// any other group falls back to the generic adjustment key.
			switch (Ajuste.Grupo)
			{
				case "ajuste_grupoProcedimentos":
					ChaveDialogo = "avancado_cancelarProcedimento";
					break;

				case "ajuste_grupoProgramacoes":
					ChaveDialogo = "avancado_cancelarProgramacao";
					break;

				case "ajuste_grupoTestes":
					ChaveDialogo = "avancado_cancelarTeste";
					break;
				default:
					ChaveDialogo = "avancado_cancelarAjuste";
					break;
			}

			dialogoConfirmarCancelar = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();
			var resposta = await dialogoConfirmarCancelar.ShowYesNo(stringsService.GetString(ChaveDialogo));

			// The cancel command is sent only on a Yes answer; on any other answer the screen
			// stays as it is.
			if (resposta == RespostaDialogoConfirmacao.Sim)
			{
				EnviarComando(ComandoGraficoAjuste + "_Cancelar");
				ExibirTelaAguarde();
			}

			dialogoConfirmarCancelar = null;
		}

		private Task OnContinuar()
		{
			EnviarComando(ComandoGraficoAjuste + "_Continuar");
			ExibirTelaAguarde();
			return Task.CompletedTask;
		}

		public override void ProcessarComando(string Comando, string Argumentos)
		{
			if (Argumentos.StartsWith("Cfg"))
			{
				var ArgumentosSeparados = Argumentos.Split(SEPARADOR_ARGUMENTOS);

				// Field 1 is hex, for example "1A" is 26, which gives prefix + "textos_26".
				Texto = Dados.Instance.Prefixo + "textos_" + Convert.ToInt32(ArgumentosSeparados[1], 16).ToString();

				quantidadeGraficos = Convert.ToInt32(ArgumentosSeparados[2], 16);
				Leituras = new List<Leitura>(quantidadeGraficos);

				// Chart 0 is always shown. With a count of 2, charts 0 and 1 are visible and
				// charts 2 and 3 are hidden.
				ItemsGrafico[0].Exibir = true;
				ItemsGrafico[1].Exibir = (quantidadeGraficos > 1);
				ItemsGrafico[2].Exibir = (quantidadeGraficos > 2);
				ItemsGrafico[3].Exibir = (quantidadeGraficos > 3);

				// The hex field becomes an int and then a bool: "0" gives false, and any nonzero
				// value gives true.
				BotaoCancelar = Convert.ToBoolean(Convert.ToInt32(ArgumentosSeparados[3], 16));
			}
			else if (Argumentos.StartsWith("Ini"))
			{
				var ArgumentosSeparados = Argumentos.Split(SEPARADOR_ARGUMENTOS);

				var leitura = Leitura.Parse(ArgumentosSeparados[1]);

				// A repeated "Ini" for an identifier already in Leituras is skipped, so each
				// reading configures only one chart.
				if (!Leituras.Any(l => l.Identificador == leitura.Identificador))
				{
					var stringsService = Aplicativo.GetService<IStringsService>();
					// Taken before the Add below, so the first reading goes to slot 0 and the
					// second to slot 1.
					int Indice = Leituras.Count;

					ItemsGrafico[Indice].Titulo = stringsService.GetString(leitura.Descricao);
					ItemsGrafico[Indice].CasasDecimais = leitura.CasasDecimais;
					ItemsGrafico[Indice].Unidade = leitura.Unidade;

					ItemsGrafico[Indice].AtualizaAnnotations(leitura.ValorMinimo, leitura.ValorMaximo);

					int PrimeiraInformacaoAdicional = Convert.ToInt32(ArgumentosSeparados[2], 16);
					int SegundaInformacaoAdicional = Convert.ToInt32(ArgumentosSeparados[3], 16);
					// Field 4 is hex and becomes a unit string key, for example "3" gives prefix +
					// "unidades_3".
					string UnidadeAdicional = stringsService.GetString(Dados.Instance.Prefixo + "unidades_" + Convert.ToInt32(ArgumentosSeparados[4], 16).ToString());

					ItemsGrafico[Indice].ConfiguraGrafico(PrimeiraInformacaoAdicional, SegundaInformacaoAdicional, UnidadeAdicional);

					Leituras.Add(leitura);
				}

				// This check also runs for duplicates, so a repeated "Ini" after all charts are
				// set calls ShowView again.
				if (Leituras.Count == quantidadeGraficos)
				{
					ShowView();
				}
			}
			else if (Argumentos.StartsWith("Lt"))
			{
				var ArgumentosSeparados = Argumentos.Split(SEPARADOR_ARGUMENTOS);

				// Readings whose identifier is not in Leituras fall through and are ignored.
				var idLeitura = Convert.ToInt32(ArgumentosSeparados[1], 16);

				// Caso não seja uma leitura que está aparecendo no gráfico, ignora.
				if (Leituras.Any(l => l.Identificador == idLeitura))
				{
					var indice = Leituras.FindIndex(l => l.Identificador == idLeitura);

					int valorLeitura = Convert.ToInt32(ArgumentosSeparados[2], 16);
					int valorAdicional = Convert.ToInt32(ArgumentosSeparados[3], 16);

					// The additional value is passed first and the reading value second.
					ItemsGrafico[indice].AtualizaValor(valorAdicional, valorLeitura);
				}
			}
		}
	}
}
