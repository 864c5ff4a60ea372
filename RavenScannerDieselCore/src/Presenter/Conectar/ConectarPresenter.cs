/*
 * Drives the connection screen shown before a diagnostic test starts. Show stores the chosen model
 * and system, then builds the title, the cable text and the connector groups. In debug mode it
 * also loads a filterable list of debug systems. Properties notify the view through
 * ChangeProperty. The two start commands re-check whether they can run whenever the Bluetooth
 * operating mode, the debug selection or the selection permission changes. Starting a test checks
 * firmware, may send stored license codes, then hands off to ConexaoUtil. The promiscuous path
 * sets the system on the device before opening its own presenter. The commands read the fields
 * that Show sets.
 */
using NLog;
using Raven.ScannerDiesel.Core.DebugMode;
using Raven.ScannerDiesel.Core.Helpers;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Model.Conectar;
using Raven.ScannerDiesel.Core.Presenter.Configuracoes;
using Raven.ScannerDiesel.Core.Presenter.Desenvolvimento;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Core.Util;
using Raven.ScannerDiesel.Core.ViewsXF.Conectar;
using Raven.ScannerDiesel.DebugMode;
using Raven.ScannerDiesel.Dados;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Raven.ScannerDiesel.Core.Presenter.Conectar
{
	public class ConectarPresenter : BaseXFPresenter<IConectarView>
	{
		private static Logger logger = LogManager.GetLogger(typeof(ConectarPresenter).FullName);

		/// <summary>
		/// Show enables debug system selection only when the shown system's NomeEnum equals this
		/// value.
		/// </summary>
		private const string NomeEnumSistemaTeste = "Sist_Fiat_4AF_Flex";

		/// <summary>
		/// Set by Show. OnVoltar uses it to go back to manufacturer selection, and OnIniciarTeste
		/// passes it back to Show when firmware must be updated.
		/// </summary>
		private bool voltarParaMontadora = false;
		private Modelo modeloSelecionado;
		private Sistema sistemaSelecionado;

		private string _Titulo;
		public string Titulo
		{
			get { return _Titulo; }
			set { ChangeProperty(ref _Titulo, value); }
		}

		private string _Cabo;
		public string Cabo
		{
			get { return _Cabo; }
			set { ChangeProperty(ref _Cabo, value); }
		}

		/// <summary>
		/// Mirrors BluetoothService.ModoNormalOuBootloader. The setter re-raises CanExecuteChanged
		/// on both start commands because their predicates read this value; the null-conditional
		/// calls tolerate commands that are not yet assigned.
		/// </summary>
		private bool _HabilitaIniciarTeste;
		public bool HabilitaIniciarTeste
		{
			get { return _HabilitaIniciarTeste; }
			set
			{ 
				ChangeProperty(ref _HabilitaIniciarTeste, value);
				IniciarTesteCommand?.RaiseCanExecuteChanged();
				IniciarModoPromiscuoCommand?.RaiseCanExecuteChanged();
			}
		}

		private bool _ModoSimulador;
		public bool ModoSimulador
		{
			get { return _ModoSimulador; }
			set { ChangeProperty(ref _ModoSimulador, value); }
		}

		/// <summary>
		/// When false, the start commands no longer require a debug system to be chosen.
		/// </summary>
		private bool _PermitirSelecionarSistema;
		public bool PermitirSelecionarSistema
		{
			get { return _PermitirSelecionarSistema; }
			set
			{
				ChangeProperty(ref _PermitirSelecionarSistema, value);
				IniciarTesteCommand?.RaiseCanExecuteChanged();
				IniciarModoPromiscuoCommand?.RaiseCanExecuteChanged();
			}
		}

		private ObservableCollection<ItemConector> _Conectores;
		public ObservableCollection<ItemConector> Conectores
		{
			get { return _Conectores; }
			set { ChangeProperty(ref _Conectores, value); }
		}

		private AsyncDelegateCommand _IniciarTesteCommand;
		public AsyncDelegateCommand IniciarTesteCommand
		{
			get { return _IniciarTesteCommand; }
			set { ChangeProperty(ref _IniciarTesteCommand, value); }
		}

		private ICommand _VoltarCommand;
		public ICommand VoltarCommand
		{
			get { return _VoltarCommand; }
			set { ChangeProperty(ref _VoltarCommand, value); }
		}

		private AsyncDelegateCommand<ItemConector> _VisualizarConectorCommand;
		public AsyncDelegateCommand<ItemConector> VisualizarConectorCommand
		{
			get { return _VisualizarConectorCommand; }
			set { ChangeProperty(ref _VisualizarConectorCommand, value); }
		}

		private SistemaDebug _SistemaDebugSelecionado;
		public SistemaDebug SistemaDebugSelecionado
		{
			get { return _SistemaDebugSelecionado; }
			set { 
				ChangeProperty(ref _SistemaDebugSelecionado, value);
				IniciarTesteCommand?.RaiseCanExecuteChanged();
				IniciarModoPromiscuoCommand?.RaiseCanExecuteChanged();
			}
		}

		private string _FiltroDebug;
		public string FiltroDebug
		{
			get { return _FiltroDebug; }
			// Rather than filtering directly, this hands off to debouncedFiltrar, which the
			// constructor builds around FiltrarSistemasDebug with 1000.
			set {
				ChangeProperty(ref _FiltroDebug, value);
				debouncedFiltrar.ExecuteAction();
			}
		}

		private DebouncedAction debouncedFiltrar;

		private ObservableCollection<SistemaDebug> _SistemasDebug;
		public ObservableCollection<SistemaDebug> SistemasDebug
		{
			get { return _SistemasDebug; }
			set { ChangeProperty(ref _SistemasDebug, value); }
		}

		private AsyncDelegateCommand _IniciarModoPromiscuoCommand;
		public AsyncDelegateCommand IniciarModoPromiscuoCommand
		{
			get { return _IniciarModoPromiscuoCommand; }
			set { ChangeProperty(ref _IniciarModoPromiscuoCommand, value); }
		}

		public ConectarPresenter(Aplicativo Aplicativo) : base(Aplicativo)
		{
			Aplicativo.GetService<BluetoothEventsService>().ModoOperacaoChanged += BluetoothEvents_ModoOperacaoChanged;

			// Both commands share one predicate. With HabilitaIniciarTeste true and
			// PermitirSelecionarSistema false they are enabled with no debug system. With both
			// true, SistemaDebugSelecionado must be non-null.
			IniciarTesteCommand = new AsyncDelegateCommand(OnIniciarTeste, () => HabilitaIniciarTeste && (SistemaDebugSelecionado != null || !PermitirSelecionarSistema));
			IniciarModoPromiscuoCommand = new AsyncDelegateCommand(OnIniciarModoPromiscuo, () => HabilitaIniciarTeste && (SistemaDebugSelecionado != null || !PermitirSelecionarSistema));
			VoltarCommand = new AsyncDelegateCommand(OnVoltar);
			VisualizarConectorCommand = new AsyncDelegateCommand<ItemConector>(OnVisulizarConector);

			Conectores = new ObservableCollection<ItemConector>();
			debouncedFiltrar = new DebouncedAction(FiltrarSistemasDebug, 1000);
		}

		/// <summary>
		/// Builds a new collection and assigns it whole instead of editing SistemasDebug in place.
		/// A blank filter copies every system, or none if Sistemas is null. Otherwise it keeps
		/// names that contain the filter, comparing both lowercased, so "inj" matches "INJ_A".
		/// </summary>
		private void FiltrarSistemasDebug()
		{
			var sistemas = new ObservableCollection<SistemaDebug>();
			if(string.IsNullOrWhiteSpace(FiltroDebug))
			{
				DebugKernelParser.Sistemas?.ForEach(sistemas.Add);
			}
			else
			{
				foreach (var i in DebugKernelParser.Sistemas.Where(s => s.Nome.ToLower().Contains(FiltroDebug?.ToLower())))
					sistemas.Add(i);
			}
			SistemasDebug = sistemas;
		}

		private Task OnVisulizarConector(ItemConector item)
		{
			return Aplicativo.GetPresenter<DialogoVisualizarConectorPresenter>().Show(item);
		}

		/// <summary>
		/// Outside the simulator, or in debug mode with simulated Bluetooth, this goes back through
		/// the selection flow. That means manufacturer selection if requested, advanced search when
		/// no model was given, or model selection otherwise. Scanner3 uses ShowBack; other apps
		/// pass the model's manufacturer.
		/// </summary>
		private async Task OnVoltar()
		{
			if (!Aplicativo.ModoSimulador || (Aplicativo.DebugMode && DebugOptions.SimularBluetooth))
			{
				if (voltarParaMontadora)
				{
					await Aplicativo.GetPresenter<SelecionarMontadoraPresenter>().Show();
				}
				else if (modeloSelecionado == null)
				{
					await Aplicativo.GetPresenter<BuscaAvancadaPresenter>().Show();
				}
				else
				{
					if (Aplicativo.GetService<SettingsService>().App == TipoApp.Scanner3)
					{
						await Aplicativo.GetPresenter<SelecionarModeloPresenter>().ShowBack();
					}
					else
					{
						await Aplicativo.GetPresenter<SelecionarModeloPresenter>().Show(modeloSelecionado.Montadora);
					}
				}
			}
			else
			{
				// Leaving the simulator: a SerialScanner of 0 leads to the first-access screen
				// with the status bar hidden, any other value to the settings menu. Each runs
				// alongside FinalizarModoSimulador.
				var settingsService = Aplicativo.GetService<SettingsService>();
				if (settingsService.SerialScanner == 0)
				{
					Aplicativo.MainView.ExibirBarraDeStatus = false;
					await Task.WhenAll(Aplicativo.GetPresenter<PrimeiroAcessoPresenter>().Show(), Aplicativo.FinalizarModoSimulador());
				}
				else
				{
					await Task.WhenAll(Aplicativo.GetPresenter<MenuConfiguracoesPresenter>().Show(), Aplicativo.FinalizarModoSimulador());
				}
			}
		}

		private async Task OnIniciarTeste()
		{
			var firmwarePresenter = Aplicativo.GetPresenter<AtualizacaoFirmwarePresenter>();
			// The callback reopens this screen with the same selection. When an update is
			// required, the test is not started here.
			var reqAtualizacao = await firmwarePresenter.VerificaRequerAtualizacao(() => Show(modeloSelecionado, sistemaSelecionado, voltarParaMontadora));
			if (reqAtualizacao)
				return;

			var bt = Aplicativo.GetService<BluetoothService>();

			var settingsService = Aplicativo.GetService<SettingsService>();
			IStringsService stringsService = Aplicativo.GetService<IStringsService>();

			// Only outside debug mode, on Scanner3, with a code available and a non-null list. The
			// CodigoFormatado values are joined in order with no separator, so "AB12" and "CD34"
			// give "AB12CD34". Only Ok leads to a release-status check. Every other result falls
			// through, and the test still starts.
			if (!Aplicativo.DebugMode &&
				settingsService.App == TipoApp.Scanner3 &&
				settingsService.CodigoDisponivel &&
				settingsService.UltimosCodigos != null)
			{
				string codigos = settingsService.UltimosCodigos.Aggregate("", (c, n) => c + n.CodigoFormatado);
				var result = await bt.Protocolo.LicencaUpdate(codigos);
				switch (result)
				{
					case LicencaUpdateResult.ErroBT:
						break;
					case LicencaUpdateResult.Ok:
						await bt.VerificarStatusLiberacaoAsync();
						break;
					case LicencaUpdateResult.ErroSistemaConectado:
						break;
					case LicencaUpdateResult.ErroSincronizacao:
						break;
					case LicencaUpdateResult.ErroSenhaInvalida:
						break;
				}
			}

			await ConexaoUtil.IniciarTeste(sistemaSelecionado, SistemaDebugSelecionado, modeloSelecionado);
		}

		private async Task OnIniciarModoPromiscuo()
		{
			// Reads the selection once so that later changes to the property do not affect this
			// run.
			var sistemaDebugSelecionado = SistemaDebugSelecionado;
			if (sistemaDebugSelecionado is null)
				return;

			DialogoMensagemConectandoPresenter mensagem = Aplicativo.GetPresenter<DialogoMensagemConectandoPresenter>();
			// The connecting dialog stays open until a result is known. Every exit below closes it
			// before showing anything else.
			await mensagem.Show();
			string codigoSistema = sistemaDebugSelecionado.Codigo;

			var service = Aplicativo.GetService<SettingsService>();

			// Saved so that the next call to Show can reselect this system by name.
			service.UltimoSistemaDebug = sistemaDebugSelecionado.Nome;

			// Garantir que estamos no modo novo.
			Kernel.Dados.ModoLegado = false;

			var bt = Aplicativo.GetService<BluetoothService>();

			// Each listed error shows its message and stops. Any other result continues to the
			// promiscuous connection.
			var ret = await bt.Protocolo.SetarSistemaExAsync(codigoSistema);

			var stringsService = Aplicativo.GetService<IStringsService>();
			switch (ret)
			{
				case SetarSistemaResult.ErroBT:
					mensagem.Close();
					await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(stringsService.GetString("conectar_ErroGenerico"));
					return;
				case SetarSistemaResult.ErroSistemaInexistente:
					mensagem.Close();
					await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(stringsService.GetString("conectar_SistemaInexistente"));
					return;
				case SetarSistemaResult.ErroSistemaNaoLiberado:
					mensagem.Close();
					await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(string.Format(stringsService.GetString("conectar_SistemaNaoLiberado"), ""));
					return;
				case SetarSistemaResult.ErroDefeitoInterno:
					mensagem.Close();
					await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(stringsService.GetString("conectar_DefeitoInterno"));
					return;
				default:
					break;
			}

			// An empty wrapper is handed to ConectarPromiscuoAsync along with the call.
			var funcoesSuportadas = new Result<FuncoesSuportadas>();
			var res = await bt.Protocolo.ConectarPromiscuoAsync(funcoesSuportadas);
			switch (res)
			{
				case PromiscuoConectarResult.ErroBT:
					mensagem.Close();
					await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk("Ocorreu um erro ao enviar o comando");
					break;
				case PromiscuoConectarResult.PromiscouOff:
					mensagem.Close();
					await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk("Ocorreu um erro ao conectar, Promiscuo_Conectar retornou OFF");
					break;
				// Every result other than the two errors opens the promiscuous-mode screen for the
				// chosen debug system.
				default:
					mensagem.Close();
					Aplicativo.GetPresenter<ModoPromiscuoPresenter>().Show(sistemaDebugSelecionado);
					break;
			}
		}

		/// <summary>
		/// Asks a yes/no question about a hardware error. Only Sim opens the auto-test screen.
		/// </summary>
		private async Task MostrarErroHardware()
		{
			var stringsService = Aplicativo.GetService<IStringsService>();
			var ret = await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowYesNo(stringsService.GetString("conectar_ErroHardware"));
			if(ret == ViewsXF.RespostaDialogoConfirmacao.Sim)
			{
				await Aplicativo.GetPresenter<AutoTestePresenter>().Show();
			}
		}

		private void BluetoothEvents_ModoOperacaoChanged(object sender, EventArgs e)
		{
			AtualizaEstadoConexao();
		}

		/// <summary>
		/// Called from the Bluetooth mode event and from Show, so the start commands follow the
		/// device's current mode.
		/// </summary>
		private void AtualizaEstadoConexao()
		{
			var bt = Aplicativo.GetService<BluetoothService>();
			HabilitaIniciarTeste = bt.ModoNormalOuBootloader;
		}

		public Task Show(Modelo Modelo, Sistema Sistema, bool VoltarParaMontadora = false)
		{
			AtualizaEstadoConexao();
			voltarParaMontadora = VoltarParaMontadora;
			ModoSimulador = Aplicativo.ModoSimulador;

			modeloSelecionado = Modelo;
			sistemaSelecionado = Sistema;

			var stringsService = Aplicativo.GetService<IStringsService>();

			// Without a model the title is the system type name, or empty, followed by " - " and
			// the system name. No cable text is shown in this case.
			if (modeloSelecionado == null)
			{
				Titulo = string.Format("{0} - {1}", Sistema.TipoSistema != null ? Sistema.TipoSistema.Nome : "", sistemaSelecionado.Nome);
				Cabo = null;
			}
			else
			{
				// With a model the title has seven slots, starting with the simulation label in
				// simulator mode or empty text otherwise. The cable text inserts the model's
				// Conector into a localized template.
				Titulo = string.Format("{0} {1} - {2} {3} - {4} - {5} ({6})",
				Aplicativo.ModoSimulador ? stringsService.GetString("conectar_simulacao") : "", Modelo.Montadora.Nome, Modelo.Nome, Modelo.Motor, Modelo.AnoExibicao, Sistema.Nome,
				Sistema.TipoSistema != null ? Sistema.TipoSistema.Nome : "");
				Cabo = string.Format(stringsService.GetString("conectar_texto1"), modeloSelecionado.Conector);
			}

			// Cleared on every call so that repeated Show calls do not pile up connector entries.
			Conectores.Clear();
			if (Modelo != null && !string.IsNullOrWhiteSpace(Modelo.LocalConector))
			{
				// The uppercased list is split on commas. Entries whose first character sorts
				// below 'J' form the panel group, and the rest form the engine group. For example,
				// "a1,k2,c3" gives panel "A1,C3" and engine "K2". An empty group adds no item.
				var localConector = Modelo.LocalConector.ToUpper().Split(',');
				var conectoresPainel = string.Join(",", localConector.Where(l => l[0] < 'J'));
				var conectoresMotor = string.Join(",", localConector.Where(l => l[0] >= 'J'));
				if (!string.IsNullOrWhiteSpace(conectoresPainel)) Conectores.Add(new ItemConector(TipoLocal.Painel, conectoresPainel));
				if (!string.IsNullOrWhiteSpace(conectoresMotor)) Conectores.Add(new ItemConector(TipoLocal.Motor, conectoresMotor));
			}

			// Debug only. The list is refiltered with the current FiltroDebug. The last saved
			// debug system is then looked up by exact name, and SingleOrDefault gives null when
			// there is no match.
			if (Aplicativo.DebugMode && DebugKernelParser.Sistemas != null)
			{
				PermitirSelecionarSistema = Sistema.NomeEnum == NomeEnumSistemaTeste;

				FiltrarSistemasDebug();

				string ultimoSistemaDebug = Aplicativo.GetService<SettingsService>().UltimoSistemaDebug;
				if (!string.IsNullOrWhiteSpace(ultimoSistemaDebug))
				{
					SistemaDebugSelecionado = DebugKernelParser.Sistemas.Where(s => s.Nome == ultimoSistemaDebug).SingleOrDefault();
				}
			}

			// Fields and properties are all set before the view is shown, so the first bindings
			// see the new selection.
			return ShowView();
		}
	}
}
