/*
 * Lists the readings an adjustment needs before it starts, and refreshes their status as values
 * arrive through ProcessarComando. "Ini_" resets the text, the cancel flag and the list. "CfgLt_"
 * messages add distinct readings until "FimListar" freezes the list and shows the view. "Lt_"
 * messages update the value of a matching item and recompute its status. The view loads the
 * collection when it appears, and the view and the collection are both cleared when it disappears.
 */
using System;
using System.Linq;
using System.Text;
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
	[ComandoAjuste(ComandoLeiturasRequisitosIniciais)]
	public class LeiturasRequisitosIniciaisPresenter : TelaBasePresenter<ILeiturasRequisitosIniciaisView>
	{
		private const string ComandoLeiturasRequisitosIniciais = "[LeiturasRequisitosIniciais]";

		private string _Texto;
		private bool _BotaoCancelar;
		private ObservableCollection<ItemLeituraRequisitoInicial> _LeiturasRequisitos;

		DialogoConfirmarPresenter dialogoConfirmarCancelar;

		/// <summary>
		/// Set by "FimListar" and cleared by "Ini_". While it is set, "CfgLt_" and further
		/// "FimListar" are ignored, so the list stays fixed once shown and ShowView runs once for
		/// each "Ini_".
		/// </summary>
		private bool bloqueiaComandos;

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

		public ObservableCollection<ItemLeituraRequisitoInicial> LeiturasRequisitos
		{
			get
			{
				return _LeiturasRequisitos;
			}
			set
			{
				ChangeProperty(ref _LeiturasRequisitos, value);
			}
		}

		public LeiturasRequisitosIniciaisPresenter(Aplicativo Aplicativo) : base(Aplicativo)
		{
			LeiturasRequisitos = new ObservableCollection<ItemLeituraRequisitoInicial>();

			ContinuarCommand = new AsyncDelegateCommand(OnContinuar);
			CancelarCommand = new AsyncDelegateCommand(OnCancelar, () => BotaoCancelar);

			View.Appearing += View_Appearing;
			View.Disappearing += View_Disappearing;
		}

		private void View_Appearing(object sender, EventArgs e)
		{
			View.LoadListView(LeiturasRequisitos);
		}

		private void View_Disappearing(object sender, EventArgs e)
		{
			// The flag is not reset here, so after the view disappears the list stays empty until
			// a new "Ini_" unblocks "CfgLt_".
			LeiturasRequisitos.Clear();

			View.ClearListView();
		}

		private async Task OnCancelar()
		{
			var stringsService = Aplicativo.GetService<IStringsService>();

			string ChaveDialogo;
			var Ajuste = Aplicativo.GetPresenter<EfetuarAjustePresenter>().Ajuste;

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

			if (resposta == RespostaDialogoConfirmacao.Sim)
			{
				EnviarComando(ComandoLeiturasRequisitosIniciais + "_Cancelar");
				ExibirTelaAguarde();
			}

			dialogoConfirmarCancelar = null;
		}

		private Task OnContinuar()
		{
			EnviarComando(ComandoLeiturasRequisitosIniciais + "_Continuar");
			ExibirTelaAguarde();
			return Task.CompletedTask;
		}

		public override void ProcessarComando(string Comando, string Argumentos)
		{
			// The message is split once for every branch, and each branch reads its fields by
			// position.
			var ArgumentosSeparados = Argumentos.Split(SEPARADOR_ARGUMENTOS);

			if (Argumentos.StartsWith("Ini_"))
			{
				Texto = Dados.Instance.Prefixo + "textos_" + Convert.ToInt32(ArgumentosSeparados[1], 16).ToString();
				// Unlike field 1, this field is read as decimal: "0" gives false, and any nonzero
				// number gives true.
				BotaoCancelar = Convert.ToBoolean(Convert.ToInt32(ArgumentosSeparados[2]));
				bloqueiaComandos = false;

				LeiturasRequisitos.Clear();
			}
			else if (Argumentos.StartsWith("CfgLt_") && !bloqueiaComandos)
			{		
				var leitura = Leitura.Parse(ArgumentosSeparados[1]);

				// A repeated identifier is ignored, so each reading appears once.
				if (!LeiturasRequisitos.Any(l => l.Leitura.Identificador == leitura.Identificador))
				{
					var item = new ItemLeituraRequisitoInicial(leitura);

					LeiturasRequisitos.Add(item);
				}
			}
			else if (Argumentos.StartsWith("Lt_"))
			{
				// "Lt_" is not blocked by the flag and may arrive at any time; readings not in the
				// list are ignored.
				var leitura = Leitura.Parse(ArgumentosSeparados[1]);

				for (int i = 0; i < LeiturasRequisitos.Count; i++)
				{
					var item = LeiturasRequisitos[i];

					if (item.Leitura.Identificador == leitura.Identificador)
					{
						// Only the value is copied into the existing item's Leitura, and the loop
						// stops at the first match.
						item.Leitura.Valor = leitura.Valor;
						item.AtualizaStatus();
						return;
					}
				}
			}
			else if (Argumentos.StartsWith("FimListar") && !bloqueiaComandos)
			{
				bloqueiaComandos = true;
				ShowView();
			}
		}
	}
}
