/*
 * Keeps a live table of readings, grouped by name, on a subview inside the EfetuarAjustePresenter
 * view. Each "Lt_" command either adds a new Leitura, placed into its group in description order,
 * or finds an existing one by id and updates it. The dictionary and the groups hold the same
 * objects, so an update through one shows in the other. "Leituras_Stop" shows the view only if it
 * is not already visible, so later batches refresh values in place. Disappearing clears both
 * collections, so the next batch rebuilds the groups.
 */
namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas {
	using Kernel;
	using Model;
	using Services;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Windows;
	using ViewsXF;
	using ViewsXF.Testes.Avancado.Telas;

	public class LeiturasAjustePresenter : BaseXFSubViewPresenter<ILeiturasAjusteView>, IContinuarHandler {
		private ObservableCollection<GrupoLeitura> _Leituras;
		/// <summary>
		/// Maps each id to the same Leitura instance held in a group in Leituras.
		/// </summary>
		private Dictionary<Int32, Leitura> leiturasPorId;
		/// <summary>
		/// Set by the view's Appearing and Disappearing events.
		/// </summary>
		private Boolean viewVisivel;

		public ObservableCollection<GrupoLeitura> Leituras {
			get { return _Leituras; }
			set { ChangeProperty(ref _Leituras, value, "Leituras"); }
		}
		public AsyncDelegateCommand ContinuarCommand {
			get;
			set;
		}
		protected override ISubViewHost Host {
			get { return Aplicativo.GetPresenter<EfetuarAjustePresenter>().View; }
		}

		public LeiturasAjustePresenter(Aplicativo Aplicativo) : base(Aplicativo) {
			ContinuarCommand = new AsyncDelegateCommand(OnContinuar);
			Leituras = new ObservableCollection<GrupoLeitura>();
			leiturasPorId = new Dictionary<Int32, Leitura>();
			View.Appearing += View_Appearing;
			View.Disappearing += View_Disappearing;
		}
		private Task OnContinuar() {
			BluetoothService service = Aplicativo.GetService<BluetoothService>();
			service.Protocolo.AjusteLeiturasContinuar();
			return Aplicativo.GetPresenter<MessagePresenter>().ShowAguarde();
		}
		private void View_Appearing(Object sender, EventArgs e) {
			viewVisivel = true;
		}
		private void View_Disappearing(Object sender, EventArgs e) {
			viewVisivel = false;
			Leituras.Clear();
			leiturasPorId.Clear();
		}
		public void ProcessaComando(String Argumentos) {
			Int32 posicao;
			GrupoLeitura grupo;
			// "Leituras_Start" carries no data, so nothing is done.
			if (Argumentos == "Leituras_Start") {

			} else if (Argumentos.StartsWith("Lt_")) {
				// After "Lt_" come a 4-digit id, 2-digit decimals, 2-digit unit and 8-digit value,
				// all hex. For example, "Lt_0012020300000457" gives id 18, CasasDecimais 2,
				// Unidade 3 and Valor 1111.
				Int32 id = Convert.ToInt32(Argumentos.Substring(3, 4), 16);
				Leitura leitura = null;
				if (!leiturasPorId.TryGetValue(id, out leitura)) {
					// Parse receives all the text after "Lt_", including the id.
					leitura = Leitura.Parse(Argumentos.Substring(3));
					leiturasPorId.Add(id, leitura);
					String nomeGrupo = Dados.Instance.GetGrupoLeitura(id);
					grupo = VerificaGrupo(leitura, nomeGrupo);
					IStringsService stringsService = Aplicativo.GetService<IStringsService>();
					String descricaoNova = stringsService.GetString(leitura.Descricao);
					// The new reading goes before the first item whose translated description
					// sorts after it, otherwise at the end. For example, with "Pressão" and
					// "Temperatura" already present, "Rotação" goes in at index 1.
					posicao = -1;
					for (Int32 i = 0; i < grupo.Count; i++) {
						String descricaoItem = stringsService.GetString(grupo[i].Descricao);
						if (descricaoNova.CompareTo(descricaoItem) < 0) {
							posicao = i;
							break;
						}
					}
					if (posicao == -1) {
						grupo.Add(leitura);
					} else {
						grupo.Insert(posicao, leitura);
					}
				}
				// These fields are set on every "Lt_" command, for new ids and repeated ones, so a
				// repeated id refreshes the existing reading.
				leitura.CasasDecimais = Convert.ToInt32(Argumentos.Substring(7, 2), 16);
				leitura.Unidade = Convert.ToInt32(Argumentos.Substring(9, 2), 16);
				leitura.Valor = Convert.ToInt32(Argumentos.Substring(11, 8), 16);
			} else if (Argumentos == "Leituras_Stop") {
				// Avoids showing the view again while it is already on screen.
				if (!viewVisivel) {
					ShowView();
				}
			}
		}
		private GrupoLeitura VerificaGrupo(Leitura leitura, String nomeGrupo) {
			// Group names must be unique for SingleOrDefault. This holds because a group is added
			// only when no group with that name is found.
			GrupoLeitura grupo = Leituras.SingleOrDefault(g => g.Grupo == nomeGrupo);
			if (grupo == null) {
				grupo = new GrupoLeitura(nomeGrupo);
				if (Leituras.Count == 0) {
					Leituras.Add(grupo);
				} else if (nomeGrupo == "leituras_grupoPrincipal") {
					Leituras.Insert(0, grupo);
				} else {
					IStringsService stringsService = Aplicativo.GetService<IStringsService>();
					String nomeGrupoNovo = stringsService.GetString(nomeGrupo);
					Int32 posicao = -1;
					// Other groups are ordered by translated name. The loop skips the main group,
					// so a new group is never placed ahead of it.
					for (Int32 i = 0; i < Leituras.Count; i++) {
						if (Leituras[i].Grupo == "leituras_grupoPrincipal")
							continue;
						String descricaoItem = stringsService.GetString(Leituras[i].Grupo);
						if (nomeGrupoNovo.CompareTo(descricaoItem) < 0) {
							posicao = i;
							break;
						}
					}
					if (posicao == -1) {
						Leituras.Add(grupo);
					} else {
						Leituras.Insert(posicao, grupo);
					}
				}
			}
			return grupo;
		}
	}
}
