/*
 * Lets the user pick a target state from a list while a set of readings updates live. "Ini_"
 * resets everything, builds the state labels and their ids from hex fields, sets the cancel flag
 * and shows the view. Choosing a label raises PropertyChanged, which sends a "MudaEstado_" request
 * and disables the list until "MudaEstado_OK" makes that state current. Continue requires a
 * selection and sends the confirmed state. "Lt_" messages add a reading or update its value.
 */
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas
{
	using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
	[ComandoAjuste(ComandoMudaEstadoLeituras)]
	public class MudaEstadoLeiturasPresenter : TelaBasePresenter<IMudaEstadoLeiturasView>
	{
		private const string ComandoMudaEstadoLeituras = "[MudaEstadoLeituras]";

		private string _Texto;
		private bool _HabilitaListaEstados;
		private string _EstadoSelecionado;
		private bool _BotaoCancelar;
		private ObservableCollection<string> _Estados;
		private ObservableCollection<Leitura> _Leituras;

		/// <summary>
		/// Maps each formatted label to its state id. It is rebuilt on each "Ini_" and used to turn
		/// the selected label back into an id.
		/// </summary>
		Dictionary<string, int> lstEstados;

		/// <summary>
		/// The state last confirmed by "MudaEstado_OK", and the state requested and awaiting
		/// confirmation. "Ini_" sets both to -1.
		/// </summary>
		int estadoAtual;
		int idEstadoSelecionado;

		DialogoConfirmarPresenter dialogoConfirmarCancelar;
		DialogoConfirmarPresenter dialogoEscolherEstadoContinuar;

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

		public bool HabilitaListaEstados
		{
			get
			{
				return _HabilitaListaEstados;
			}
			set
			{
				ChangeProperty(ref _HabilitaListaEstados, value);
			}
		}

		public string EstadoSelecionado
		{
			get
			{
				return _EstadoSelecionado;
			}
			set
			{
				ChangeProperty(ref _EstadoSelecionado, value);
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

		public ObservableCollection<string> Estados
		{
			get
			{
				return _Estados;
			}
			set
			{
				// The selection is cleared before the list is replaced, because the old label may
				// not exist in the new list.
				EstadoSelecionado = null;
				ChangeProperty(ref _Estados, value);
			}
		}

		public ObservableCollection<Leitura> Leituras
		{
			get
			{
				return _Leituras;
			}
			set
			{
				ChangeProperty(ref _Leituras, value);
			}
		}

		public MudaEstadoLeiturasPresenter(Aplicativo Aplicativo) : base(Aplicativo)
		{
			Estados = new ObservableCollection<string>();
			Leituras = new ObservableCollection<Leitura>();

			ContinuarCommand = new AsyncDelegateCommand(OnContinuar);
			CancelarCommand = new AsyncDelegateCommand(OnCancelar, () => BotaoCancelar);

			View.Appearing += View_Appearing;
			View.Disappearing += View_Disappearing;

			// Selection changes are acted on through the presenter's own PropertyChanged event,
			// not in the setter.
			this.PropertyChanged += MudaEstadoLeiturasPresenter_PropertyChanged;
		}

		private void View_Appearing(object sender, EventArgs e)
		{
			if (Estados.Count > 0)
			{
				// The list scrolls to its first label, and does nothing when the list is empty.
				View.ScrollListaEstados(Estados.First());
			}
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
				// Commands here put the suffix directly after the prefix, with no underscore, as
				// in "[MudaEstadoLeituras]Cancelar".
				EnviarComando(ComandoMudaEstadoLeituras + "Cancelar");
				ExibirTelaAguarde();
			}

			dialogoConfirmarCancelar = null;
		}

		private async Task OnContinuar()
		{
			dialogoEscolherEstadoContinuar = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();

			// Without a selection, an OK dialog is shown and nothing is sent.
			if (EstadoSelecionado == null)
			{
				var stringsService = Aplicativo.GetService<IStringsService>();
				await dialogoEscolherEstadoContinuar.ShowOk(stringsService.GetString("ajuste_mudaEstadoLeituras_selecioneUmEstadoAntesContinuar"));
				dialogoEscolherEstadoContinuar = null;
				return;
			}

			// The value sent is estadoAtual, the last state confirmed by "MudaEstado_OK", not
			// idEstadoSelecionado.
			EnviarComando($"{ComandoMudaEstadoLeituras}Continuar_{estadoAtual.ToHexString(4)}");
			ExibirTelaAguarde();
		}

		private void MudaEstadoLeiturasPresenter_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(EstadoSelecionado) && EstadoSelecionado != null)
			{
				// A label that maps to the current state sends nothing.
				var selecionouNovoEstado = lstEstados.TryGetValue(EstadoSelecionado, out int idEstado);
				if (selecionouNovoEstado && idEstado != estadoAtual)
				{
					idEstadoSelecionado = idEstado;
					EnviarComando($"{ComandoMudaEstadoLeituras}MudaEstado_{idEstado.ToHexString(4)}");
					// The list stays disabled until "MudaEstado_OK" arrives.
					HabilitaListaEstados = false;
					return;
				}
			}
		}

		private void View_Disappearing(object sender, EventArgs e)
		{
			Estados.Clear();
			Leituras.Clear();
		}

		public override void ProcessarComando(string Comando, string Argumentos)
		{
			if (Argumentos.StartsWith("Ini_"))
			{
				HabilitaListaEstados = true;
				EstadoSelecionado = null;
				// With estadoAtual at -1, any state the user picks differs from it, so the first
				// selection always sends a request.
				idEstadoSelecionado = estadoAtual = -1;

				Estados.Clear();
				Leituras.Clear();

				var argSeparados = Argumentos.Split(SEPARADOR_ARGUMENTOS);

				lstEstados = new Dictionary<string, int>();

				Texto = Dados.Instance.Prefixo + "textos_" + Convert.ToInt32(argSeparados[1], 16).ToString();

				// Field 1 is the text key and the last field is the cancel flag, so states lie
				// between them. For example, fields "Ini", "5", "1", "2", "1", "0" give key
				// "textos_5", states 1 and 2 with the repeated 1 skipped, and cancel false.
				for (int i = 2; i < argSeparados.Length - 1; i++)
				{
					var idEstado = Convert.ToInt32(argSeparados[i], 16);
					var valorEstado = Helpers.LeiturasHelper.FormataValor(idEstado, Dados.Instance.IDUnidadeEstado, 0, " ");
					if (!lstEstados.ContainsValue(idEstado))
					{
						lstEstados.Add(valorEstado, idEstado);
						Estados.Add(valorEstado);
					}
				}

				// Último é o flag do cancelar
				BotaoCancelar = Convert.ToBoolean(Convert.ToInt32(argSeparados[argSeparados.Length - 1], 16));

				ShowView();
			}
			else if (Argumentos.Equals("MudaEstado_OK"))
			{
				// The requested state becomes current and the list is enabled again.
				estadoAtual = idEstadoSelecionado;
				HabilitaListaEstados = true;
			}
			else if (Argumentos.StartsWith("Lt_"))
			{
				// Everything after "Lt_" is parsed as one reading, unlike the split fields used in
				// the other branches.
				var leitura = Leitura.Parse(Argumentos.Substring(3));

				// A new identifier is appended; for a known identifier only the value of the
				// existing entry is replaced.
				if (!Leituras.Any(l => l.Identificador == leitura.Identificador))
				{
					Leituras.Add(leitura);
				}
				else
				{
					for (int i = 0; i < Leituras.Count; i++)
					{
						if (Leituras[i].Identificador == leitura.Identificador)
						{
							Leituras[i].Valor = leitura.Valor;
							break;
						}
					}
				}
			}
		}
	}
}
