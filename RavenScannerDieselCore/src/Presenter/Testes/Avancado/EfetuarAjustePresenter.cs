/*
 * Runs one adjustment session with the scanner over Bluetooth and shows its sub-screens. Show
 * resets the shared state, creates the cancellation token, shows a waiting message, starts
 * ExecutarAjuste without awaiting it and returns the view's task. ExecutarAjuste sends the start
 * request, retries on a lost connection or a busy kernel, and then polls every 100 ms. On each
 * tick it forwards queued dialog answers and cancel requests, and the loop stops only when the
 * token is cancelled. Meanwhile OnUrcAjuste receives the device's Ajuste commands on the UI thread
 * and routes each one by its prefix to a sub-presenter or a dialog; the OK, Cancelado and Erro
 * handlers set the final status, show a closing dialog and cancel the token. The Continuar and
 * Cancelar commands are replaced by those of the presenter whose sub-view is being shown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using DevExpress.Xpo;

using NLog;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas;
using Raven.ScannerDiesel.Dados;
using Raven.ScannerDiesel.Dados.Estatisticas;
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado;
using Raven.ScannerDiesel.Core.ViewsXF.Testes;

namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado
{
	public class EfetuarAjustePresenter : BaseXFPresenter<IEfetuarAjusteView>
	{
		/// <summary>
		/// Negative sentinel statuses. Any other value comes from a MsgFin_ command, and
		/// ExibirMensagemFinalizarOverride then uses it to choose the closing text.
		/// </summary>
		private const int StatusAjuste_Desconhecido = -1;
		private const int StatusAjuste_Ok			= -2;
		private const int StatusAjuste_Cancelado	= -3;
		private const int StatusAjuste_Erro			= -4;
		/// <summary>
		/// It is written by the UI-thread command handlers and read by ExecutarAjuste when it
		/// records statistics after the loop ends.
		/// </summary>
		private volatile int statusAjuste = StatusAjuste_Desconhecido;

		private Ajuste _Ajuste;
		public Ajuste Ajuste
		{
			get => _Ajuste;
			set => ChangeProperty(ref _Ajuste, value);
		}

		private AsyncDelegateCommand _ContinuarCommand;
		public AsyncDelegateCommand ContinuarCommand
		{
			get => _ContinuarCommand;
			set => ChangeProperty(ref _ContinuarCommand, value);
		}

		private AsyncDelegateCommand _CancelarCommand;
		public AsyncDelegateCommand CancelarCommand
		{
			get => _CancelarCommand;
			set => ChangeProperty(ref _CancelarCommand, value);
		}

		/// <summary>
		/// Presenter of the sub-view now on screen, as set in View_BeforeShowSubView.
		/// OnCancelarCanExecute and AjusteMudaValor consult it.
		/// </summary>
		private BasePresenter currentPresenter;
		private Sistema sistema;
		private Modelo modelo;
		private Guid sessao;
		/// <summary>
		/// Cancelling this token is the only way out of the polling loop in ExecutarAjuste. Show
		/// replaces it for each run.
		/// </summary>
		private CancellationTokenSource finalizarAjusteTokenSource;
		/// <summary>
		/// These dialogs are kept in fields so that View_Disappearing can close whichever one is
		/// still open.
		/// </summary>
		private DialogoConfirmarPresenter dialogoErroGenerico;
		private DialogoConfirmarPresenter dialogoConfirmarCancelar;
		private DialogoConfirmarPresenter dialogoMsgBox;
		/// <summary>
		/// Answer queued by the message-box dialogs. The polling loop sends it to the device on its
		/// next tick and then clears it.
		/// </summary>
		private RespostaMsgBox? enviarRespostaMsgBox;
		/// <summary>
		/// Request flag. The polling loop consumes it by sending the cancel command to the device
		/// and then cancelling the token.
		/// </summary>
		private bool cancelarAjuste;
		/// <summary>
		/// Set when the screen closes during a run. It stops ExecutarAjuste from navigating back to
		/// the menu after the loop ends.
		/// </summary>
		private bool canceladoAoFechar;

		public EfetuarAjustePresenter(Aplicativo Aplicativo) : base(Aplicativo)
		{
			View.BeforeShowSubView += View_BeforeShowSubView;
			View.Disappearing += View_Disappearing;

			// The default Continuar command can never execute, so Continuar stays disabled unless
			// the current sub-view's presenter supplies its own command.
			ContinuarCommand = defaultContinuarCommand = new AsyncDelegateCommand(() => Task.CompletedTask, () => false);
			CancelarCommand = defaultCancelarCommand = new AsyncDelegateCommand(OnCancelar, OnCancelarCanExecute);

			telasPersonalizadas = new Dictionary<string, ITelaBasePresenter>();
		}

		private void View_Disappearing(object sender, EventArgs e)
		{
			// Cancelling here ends the polling loop. The flag set first keeps the loop from
			// navigating away from a screen that is already gone.
			var tokenSource = finalizarAjusteTokenSource;
			if (tokenSource != null && !tokenSource.IsCancellationRequested)
			{
				canceladoAoFechar = true;
				tokenSource.Cancel();
			}

			if (dialogoErroGenerico != null)
			{
				dialogoErroGenerico.Close();
				dialogoErroGenerico = null;
			}

			if (dialogoConfirmarCancelar != null)
			{
				dialogoConfirmarCancelar.Close();
				dialogoConfirmarCancelar = null;
			}

			if (dialogoMsgBox != null)
			{
				dialogoMsgBox.Close();
				dialogoMsgBox = null;
			}
		}

	
		/// <summary>
		/// Asks for confirmation using text chosen by the adjustment's group. A "Yes" only sets
		/// cancelarAjuste; the polling loop is what actually sends the cancel to the device.
		/// </summary>
		private async Task OnCancelar()
		{
			var strings = Aplicativo.GetService<IStringsService>();
			string msg;
			switch (Ajuste.Grupo)
			{
				case "ajuste_grupoProcedimentos":
					msg = "avancado_cancelarProcedimento";
					break;

				case "ajuste_grupoProgramacoes":
					msg = "avancado_cancelarProgramacao";
					break;

				case "ajuste_grupoTestes":
					msg = "avancado_cancelarTeste";
					break;

				default:
					msg = "avancado_cancelarAjuste";
					break;
			}

			dialogoConfirmarCancelar = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();

			var resposta = await dialogoConfirmarCancelar.ShowYesNo(strings.GetString(msg));
			if (resposta == ViewsXF.RespostaDialogoConfirmacao.Sim)
			{
				cancelarAjuste = true;
			}

			dialogoConfirmarCancelar = null;
		}

		/// <summary>
		/// Has the same effect as a confirmed OnCancelar, but shows no confirmation dialog.
		/// </summary>
		public void CancelarAjuste()
		{
			cancelarAjuste = true;
		}

		private bool OnCancelarCanExecute()
		{
			// Presenters that do not implement ICancelarCanExecuteHandler leave Cancelar always
			// enabled.
			return (currentPresenter is ICancelarCanExecuteHandler handler) ? handler.CancelarCanExecute() : true;
		}

		/// <summary>
		/// Runs before a sub-view change. It notifies the outgoing presenter, then adopts the
		/// incoming presenter's commands, falling back to the defaults when the interface is
		/// missing or its command is null.
		/// </summary>
		private void View_BeforeShowSubView(object sender, BeforeShowSubViewEventArgs e)
		{
			if (e.ViewAtual != null)
			{
				var currentPresenter2 = this.Aplicativo.GetPresenterByView<BasePresenter>(e.ViewAtual.GetType());

				if (currentPresenter2 is INotifyClose notifyClose)
				{
					notifyClose.NotifyClose();
				}
			}

			if (e.NovaView != null)
			{
				currentPresenter = this.Aplicativo.GetPresenterByView<BasePresenter>(e.NovaView.GetType());

				if (currentPresenter is IContinuarHandler continuarHandler)
				{
					ContinuarCommand = continuarHandler.ContinuarCommand ?? defaultContinuarCommand;
				}
				else
				{
					ContinuarCommand = defaultContinuarCommand;
				}

				if (currentPresenter is ICancelarHandler cancelarHandler)
				{
					CancelarCommand = cancelarHandler.CancelarCommand ?? defaultCancelarCommand;
				}
				else
				{
					CancelarCommand = defaultCancelarCommand;
				}

				// The new currentPresenter may change what OnCancelarCanExecute returns, so the UI
				// has to query CanExecute again.
				CancelarCommand.RaiseCanExecuteChanged();
			}
			else
			{
				ContinuarCommand = defaultContinuarCommand;
				CancelarCommand = defaultCancelarCommand;
			}
		}

		/// <summary>
		/// The flags must be reset and the token created before ExecutarAjuste runs, because the
		/// loop captures this token. ExecutarAjuste is async void, so its failures do not reach the
		/// returned task.
		/// </summary>
		public Task Show(Ajuste Ajuste, Sistema Sistema, Modelo modelo, Guid sessao)
		{
			cancelarAjuste = canceladoAoFechar = false;

			this.Ajuste = Ajuste;
			sistema = Sistema;
			this.modelo = modelo;
			this.sessao = sessao;

			finalizarAjusteTokenSource = new CancellationTokenSource();

			ContinuarCommand = defaultContinuarCommand;
			CancelarCommand = defaultCancelarCommand;

			Aplicativo.GetPresenter<MessagePresenter>().ShowAguarde();

			ExecutarAjuste();

			return ShowView();
		}

		private static readonly NLog.Logger logger = LogManager.GetLogger(typeof(EfetuarAjustePresenter).FullName);
		private readonly AsyncDelegateCommand defaultContinuarCommand;
		private readonly AsyncDelegateCommand defaultCancelarCommand;

		private async void ExecutarAjuste()
		{
			statusAjuste = StatusAjuste_Desconhecido;

			dadosAjuste = new StringBuilder();

			// Captured locally so that this run keeps watching its own token even if Show later
			// replaces the field.
			var cts = finalizarAjusteTokenSource;
			var bt = Aplicativo.GetService<BluetoothService>();
			var strings = Aplicativo.GetService<IStringsService>();

			// The handler is registered before the start request so that no Ajuste command from
			// the device is missed. The finally block removes it on every exit path.
			bt.AddHandler(ComandosBluetooth.Ajuste, OnUrcAjuste);

			try
			{
				while (!cts.IsCancellationRequested)
				{
					var result = await bt.Protocolo.IniciarAjusteAsync(Ajuste.Identificador);
					if (result == IniciarAjusteResult.ErroNaoConectado)
					{
						// If reconnecting succeeds, or the Bluetooth mode is not Normal, the start
						// request is sent again. Otherwise a generic error is shown and the method
						// returns without navigating back.
						if (await bt.Protocolo.ReconectarAsync(sistema) || bt.ModoOperacao != ModoOperacao.Normal)
						{
							continue;
						}

						dialogoErroGenerico = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();

						await dialogoErroGenerico.ShowOk(strings.GetString("conectar_ErroGenerico"));

						dialogoErroGenerico = null;

						return;
					}
					else if (result == IniciarAjusteResult.ErroKernelOcupado)
					{
						// The kernel is busy, so all readings and the actuator are turned off
						// before the start request is retried.
						await bt.Protocolo.DesativarTodasLeiturasAsync();

						await bt.Protocolo.DesativarAtuadorAsync();

						continue;
					}
					else if (result == IniciarAjusteResult.Ok)
					{
						logger.Debug("Ajuste OK");

						var sw = new Stopwatch();
						sw.Start();

						// This loop ends only through the token: from AjusteOK, AjusteCancelado or
						// AjusteErro, from a consumed cancel request, or from View_Disappearing.
						while (!cts.IsCancellationRequested)
						{
							await Task.Delay(100);

							if (enviarRespostaMsgBox.HasValue)
							{
								bt.Protocolo.AjusteMessageBox(enviarRespostaMsgBox.Value);
								enviarRespostaMsgBox = null;
							}

							if (cancelarAjuste)
							{
								cancelarAjuste = false;

								await bt.Protocolo.CancelarAjusteAsync();

								// After a cancel sent from here, statusAjuste can still be -1
								// (unknown) when the statistics below are recorded.
								cts.Cancel();
							}
						}

						sw.Stop();

						// Statistics record the log text gathered from Log_/LogC_ commands, the
						// time spent polling and the final status. They are skipped in debug mode
						// and on legacy hardware.
						if (!Aplicativo.DebugMode && !FirmwareVersion.HardwareLegado)
						{
							Aplicativo.GetService<EstatisticasService>().RegistraUsoAjuste(sistema, modelo, Ajuste, dadosAjuste.ToString(), sw.Elapsed, statusAjuste, sessao);
						}
					}


					// Every start result other than the not-connected error reaches this point,
					// including results this code does not check for.
					if (!canceladoAoFechar)
					{
						Aplicativo.GetPresenter<MenuTestesPresenter>().ShowBackAvancado();
					}

					break;
				}
			}
			finally
			{
				bt.RemoveHandler(ComandosBluetooth.Ajuste, OnUrcAjuste);
			}
		}

		private Dictionary<string, ITelaBasePresenter> telasPersonalizadas;
		/// <summary>
		/// Log lines received during the current run. ExecutarAjuste creates a new builder for each
		/// run.
		/// </summary>
		private StringBuilder dadosAjuste;

		/// <summary>
		/// Device commands arrive on the Bluetooth side and are marshalled to the UI thread, then
		/// matched by exact text or prefix. Arguments that match nothing are ignored.
		/// </summary>
		private void OnUrcAjuste(ComandosBluetooth Comando, String ComandoStr, String Argumentos)
		{
			Aplicativo.RunOnUIThread(() =>
			{
				if (Argumentos == "Cancelado")
				{
					AjusteCancelado();
				}
				else if (Argumentos.StartsWith("Cfg_"))
				{
					AjusteCfg(Argumentos);
				}
				else if (Argumentos.StartsWith("MudaValor_"))
				{
					AjusteMudaValor(Argumentos);
				}
				else if (Argumentos.StartsWith("MudaEstado_"))
				{
					AjusteMudaEstado(Argumentos);
				}
				else if (Argumentos.StartsWith("Ini_"))
				{
					AjusteIni(Argumentos);
				}
				else if (Argumentos.StartsWith("MsgBox_"))
				{
					AjusteMsgBox(Argumentos);
				}
				else if (Argumentos.StartsWith("MsgBoxVWAudi_"))
				{
					AjusteMsgBoxVWAudi(Argumentos);
				}
				else if (Argumentos.StartsWith("MsgErro_"))
				{
					AjusteMsgErro(Argumentos);
				}
				else if (Argumentos.StartsWith("BarGraf_"))
				{
					AjusteBarGraf(Argumentos);
				}
				else if (Argumentos.StartsWith("MsgView_"))
				{
					AjusteMsgView(Argumentos);
				}
				else if (Argumentos == "Leituras_Start" || Argumentos.StartsWith("Lt_") || Argumentos == "Leituras_Stop")
				{
					AjusteLeitura(Argumentos);
				}
				else if (Argumentos == "Falhas_Start" || Argumentos.StartsWith("Fh_") || Argumentos == "Falhas_Stop")
				{
					AjusteFalhas(Argumentos);
				}
				else if (Argumentos.StartsWith("BarraAguarde_"))
				{
					AjusteBarraAguarde(Argumentos);
				}
				else if (Argumentos.StartsWith("CodSeg_"))
				{
					AjusteCodSeg(Argumentos);
				}
				else if (Argumentos == "Erro")
				{
					AjusteErro();
				}
				else if (Argumentos == "OK")
				{
					AjusteOK();
				}
				else if (Argumentos.StartsWith("MsgFin_"))
				{
					// The hex digits after "MsgFin_" become the status, e.g. "MsgFin_1A" gives 26.
					// A later OK, Cancelado or Erro then shows the text for key prefix +
					// "textos_26".
					statusAjuste = Convert.ToInt32(Argumentos.Substring(7), 16);
				}
				else if (Argumentos.StartsWith("Log_") || Argumentos.StartsWith("LogC_"))
				{
					// Substring(4) strips "Log_". A "LogC_abc" line is stored as "_abc", and its C
					// variant is acknowledged back to the device with "LogC_OK".
					dadosAjuste.AppendLine(Argumentos.Substring(4));
					if (Argumentos.StartsWith("LogC_"))
					{
						Aplicativo.GetService<BluetoothService>().EnviarComando(ComandosBluetooth.Ajuste, "LogC_OK");
					}
				}
				else if (Argumentos.StartsWith("["))
				{
					// Example: for "[AB]x1" pos is 3, giving tag "[AB]" and comando "x1". The
					// check pos >= 2 rejects "[]", which has nothing inside the brackets.
					int pos = Argumentos.IndexOf(']');

					if (pos >= 2)
					{
						string tag = Argumentos.Substring(0, pos + 1);
						string comando = Argumentos.Substring(pos + 1);

						var telaPersonalizada = Aplicativo.GetPresenterTelaPersonalizada(tag);
						telaPersonalizada.ProcessarComando(tag, comando);
					}
				}
			});
		}

		/// <summary>
		/// Configuration commands go to the kilometre editor for Tipo 2 and to the code editor for
		/// Tipo 3. Other types drop the command.
		/// </summary>
		private void AjusteCfg(string Argumentos)
		{
			if (Ajuste.Tipo == 2)
			{
				var alterarKMPresenter = Aplicativo.GetPresenter<AlterarKMPresenter>();
				alterarKMPresenter.ProcessaComando(Argumentos);
			}
			else if (Ajuste.Tipo == 3)
			{
				var alterarCodigoPresenter = Aplicativo.GetPresenter<AlterarCodigoPresenter>();
				alterarCodigoPresenter.ProcessaComando(Argumentos);
			}
		}

		/// <summary>
		/// Routed by Tipo in the same way as AjusteCfg.
		/// </summary>
		private void AjusteIni(string Argumentos)
		{
			if (Ajuste.Tipo == 2)
			{
				var alterarKMPresenter = Aplicativo.GetPresenter<AlterarKMPresenter>();
				alterarKMPresenter.ProcessaComando(Argumentos);
			}
			else if (Ajuste.Tipo == 3)
			{
				var alterarCodigoPresenter = Aplicativo.GetPresenter<AlterarCodigoPresenter>();
				alterarCodigoPresenter.ProcessaComando(Argumentos);
			}
		}

		/// <summary>
		/// A two-part command such as "MudaValor_1F" sets Valor to 31 and shows the screen unless
		/// it is already current. Commands with more parts are passed on unchanged.
		/// </summary>
		private void AjusteMudaValor(string Argumentos)
		{
			var mudaValorPresenter = Aplicativo.GetPresenter<MudaValorPresenter>();
			var split = Argumentos.Split('_');
			if (split.Length == 2)
			{
				mudaValorPresenter.Valor = Convert.ToInt32(split[1], 16);
				if (currentPresenter != mudaValorPresenter)
				{
					mudaValorPresenter.Show();
				}
			}
			else
			{
				mudaValorPresenter.ProcessaComando(Argumentos);
			}
		}

		/// <summary>
		/// Same split as AjusteMudaValor, but a two-part command always calls Show.
		/// </summary>
		private void AjusteMudaEstado(string Argumentos)
		{
			var mudaEstadoPresenter = Aplicativo.GetPresenter<MudaEstadoPresenter>();
			var split = Argumentos.Split('_');
			if (split.Length == 2)
			{
				mudaEstadoPresenter.EstadoSelecionado = Convert.ToInt32(split[1], 16);
				mudaEstadoPresenter.Show();
			}
			else
			{
				mudaEstadoPresenter.ProcessaComando(Argumentos);
			}
		}

		/// <summary>
		/// Layout after "MsgBox_": four hex digits of message id, one skipped character, then two
		/// hex digits of type. For example "MsgBox_0010_02_a#b" gives id 16, type 2 and parameters
		/// ["a","b"]. Answers are queued for the polling loop, not sent here.
		/// </summary>
		private async void AjusteMsgBox(string args)
		{
			var strings = this.Aplicativo.GetService<IStringsService>();
			var descricao = args.Substring(7);
			var msgId = Convert.ToInt32(descricao.Substring(0, 4), 16);
			var tipoAjuste = 0;

			if (descricao.Length > 4)
			{
				tipoAjuste = Convert.ToInt32(descricao.Substring(5, 2), 16);
			}

			switch (tipoAjuste)
			{
				case 0:
				{
					dialogoMsgBox = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();

					var resposta = await dialogoMsgBox.ShowContinuarCancelar(strings.GetString(Kernel.Dados.Instance.Prefixo + "textos_" + msgId.ToString()));

					if (resposta == ViewsXF.RespostaDialogoConfirmacao.Continuar)
					{
						enviarRespostaMsgBox = RespostaMsgBox.Ok;
					}
					else
					{
						cancelarAjuste = true;
					}
				}
				break;

				case 1:
				{
					dialogoMsgBox = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();

					var resposta = await dialogoMsgBox.ShowSimNaoCancelar(strings.GetString(Kernel.Dados.Instance.Prefixo + "textos_" + msgId.ToString()));

					if (resposta == ViewsXF.RespostaDialogoConfirmacao.Cancelar)
					{
						cancelarAjuste = true;
					}
					else
					{
						enviarRespostaMsgBox = (resposta == ViewsXF.RespostaDialogoConfirmacao.Sim ? RespostaMsgBox.Sim : RespostaMsgBox.Nao);
					}
				}
				break;

				case 2:
				{
					var dados = descricao.Substring(8).Split('#');

					dialogoMsgBox = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();

					var resposta = await dialogoMsgBox.ShowContinuarCancelar(strings.GetString(Kernel.Dados.Instance.Prefixo + "textos_" + msgId.ToString(), dados));

					if (resposta == ViewsXF.RespostaDialogoConfirmacao.Continuar)
					{
						enviarRespostaMsgBox = RespostaMsgBox.Ok;
					}
					else
					{
						cancelarAjuste = true;
					}
				}
				break;

				default:
				{
					// Outside debug mode an unknown type gets neither an answer nor a cancel.
					if (Aplicativo.DebugMode)
					{
						await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk("Recebido um comando inválido: " + args);
						cancelarAjuste = true;
					}
					break;
				}
			}

			dialogoMsgBox = null;
		}

		/// <summary>
		/// "MsgBoxVWAudi_5_3" looks up "texto_msgbox_vwaudi_3_5". Without a third part the id
		/// defaults to 1, so "MsgBoxVWAudi_5" looks up "texto_msgbox_vwaudi_1_5".
		/// </summary>
		private async void AjusteMsgBoxVWAudi(string Argumentos)
		{
			var split = Argumentos.Split('_');

			var strings = this.Aplicativo.GetService<IStringsService>();
			var id = (split.Length > 2 ? split[2] : "1") + "_";
			var texto = strings.GetString("texto_msgbox_vwaudi_" + id + split[1], out var desconhecido);

			// When the key is unknown, a generic text is shown and the raw arguments are stored as
			// an ErroAjuste record in the user database, together with the serial, system, app
			// version and timestamp.
			if (desconhecido)
			{
				texto = strings.GetString("textos_desconhecido");

				using (var unitOfWork = new UnitOfWork(Aplicativo.Database.UserDataLayer))
				{
					var erroAjuste = new ErroAjuste(unitOfWork);
					erroAjuste.Serial = Aplicativo.GetService<SettingsService>().SerialScanner;
					erroAjuste.Sistema = sistema.NomeEnum;
					erroAjuste.DataAtualizacao = sistema.DataAtualizacao;
					erroAjuste.Ajuste = Kernel.Dados.Instance.GetNomeEnumAjuste(Ajuste.Identificador);
					erroAjuste.Data = DateProvider.Now;
					erroAjuste.DataOnline = DateProvider.VerificadoOnline;
					erroAjuste.VersaoApp = Aplicativo.GetType().Assembly.GetName().Version.ToString();
					erroAjuste.Dados = Argumentos;

					unitOfWork.CommitChanges();
				}
			}

			dialogoMsgBox = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();

			var resposta = await dialogoMsgBox.ShowContinuarCancelar(texto);
			if (resposta == ViewsXF.RespostaDialogoConfirmacao.Continuar)
			{
				enviarRespostaMsgBox = RespostaMsgBox.Ok;
			}
			else
			{
				cancelarAjuste = true;
			}

			dialogoMsgBox = null;
		}

		private void AjusteMsgErro(string Argumentos)
		{
			var msgErroPresenter = Aplicativo.GetPresenter<MsgErroPresenter>();
			msgErroPresenter.ProcessaComando(Argumentos, sistema, Ajuste);
		}

		private void AjusteBarGraf(string Argumentos)
		{
			var barGrafPresenter = Aplicativo.GetPresenter<GraficoBarrasPresenter>();
			barGrafPresenter.ProcessaComando(Argumentos);
		}

		/// <summary>
		/// "_End" brings back the waiting message. Otherwise the hex after "MsgView_" picks the
		/// text, e.g. "MsgView_0A" shows prefix + "textos_10".
		/// </summary>
		private void AjusteMsgView(string args)
		{
			if (args.EndsWith("_End"))
			{
				this.Aplicativo.GetPresenter<MessagePresenter>().ShowAguarde();
			}
			else
			{
				var numMsg = Convert.ToInt32(args.Substring(8), 16);
				this.Aplicativo.GetPresenter<MessagePresenter>().Show(Kernel.Dados.Instance.Prefixo + "textos_" + numMsg.ToString());
			}
		}

		private void AjusteLeitura(string Argumentos)
		{
			var leiturasAjustePresenter = Aplicativo.GetPresenter<LeiturasAjustePresenter>();

			leiturasAjustePresenter.ProcessaComando(Argumentos);
		}

		private void AjusteFalhas(string Argumentos)
		{
			var falhasAjustePresenter = Aplicativo.GetPresenter<FalhasAjustePresenter>();

			falhasAjustePresenter.ProcessaComando(Argumentos);
		}

		private void AjusteBarraAguarde(string Argumentos)
		{
			var barraAguardePresenter = Aplicativo.GetPresenter<BarraAguardePresenter>();
			barraAguardePresenter.ProcessaComando(Argumentos);
		}

		private void AjusteCodSeg(string Argumentos)
		{
			var codigoSegPresenter = Aplicativo.GetPresenter<CodigoSegurancaPresenter>();
			codigoSegPresenter.ProcessaComando(Argumentos);
		}

		/// <summary>
		/// Uses the status value in decimal as the text id, as set by a MsgFin_ command.
		/// </summary>
		private Task ExibirMensagemFinalizarOverride()
		{
			return ExibirMensagemFinalizar($"{Kernel.Dados.Instance.Prefixo}{"textos_"}{statusAjuste}");
		}

		private async Task ExibirMensagemFinalizar(string Mensagem)
		{
			var strings = Aplicativo.GetService<IStringsService>();

			// Closes any previous closing dialog first, so only one is on screen at a time.
			if (dialogoErroGenerico != null)
			{
				await dialogoErroGenerico.Close();
			}

			dialogoErroGenerico = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();
			await dialogoErroGenerico.ShowOk(strings.GetString(Mensagem));
			dialogoErroGenerico = null;
		}

		/// <summary>
		/// The group-specific success text is used only while the status is still unknown; if a
		/// MsgFin_ status arrived earlier, its text is shown instead. Either way the token is
		/// cancelled after the dialog is dismissed, which ends the polling loop.
		/// </summary>
		private async void AjusteOK()
		{
			if (statusAjuste == StatusAjuste_Desconhecido)
			{
				statusAjuste = StatusAjuste_Ok;

				string strOK;
				switch (this.Ajuste.Grupo)
				{
					case "ajuste_grupoProcedimentos":
						strOK = "avancado_procedimentoConcluido";
						break;

					case "ajuste_grupoProgramacoes":
						strOK = "avancado_programacaoConcluido";
						break;

					case "ajuste_grupoTestes":
						strOK = "avancado_testeConcluido";
						break;

					default:
						strOK = "avancado_ajusteConcluido";
						break;
				}

				await ExibirMensagemFinalizar(strOK);
			}
			else
			{
				await ExibirMensagemFinalizarOverride();
			}

			finalizarAjusteTokenSource?.Cancel();
		}

		/// <summary>
		/// Mirrors AjusteOK, but records the cancelled status and shows cancellation texts.
		/// </summary>
		private async void AjusteCancelado()
		{
			if (statusAjuste == StatusAjuste_Desconhecido)
			{
				statusAjuste = StatusAjuste_Cancelado;

				string strOK;
				switch (this.Ajuste.Grupo)
				{
					case "ajuste_grupoProcedimentos":
						strOK = "avancado_procedimentoCancelado";
						break;

					case "ajuste_grupoProgramacoes":
						strOK = "avancado_programacaoCancelado";
						break;

					case "ajuste_grupoTestes":
						strOK = "avancado_testeCancelado";
						break;

					default:
						strOK = "avancado_ajusteCancelado";
						break;
				}

				await ExibirMensagemFinalizar(strOK);
			}
			else
			{
				await ExibirMensagemFinalizarOverride();
			}

			finalizarAjusteTokenSource?.Cancel();
		}

		/// <summary>
		/// Mirrors AjusteOK, but records the error status and shows error texts.
		/// </summary>
		private async void AjusteErro()
		{
			if (statusAjuste == StatusAjuste_Desconhecido)
			{
				statusAjuste = StatusAjuste_Erro;

				string strOK;
				switch (this.Ajuste.Grupo)
				{
					case "ajuste_grupoProcedimentos":
						strOK = "avancado_erroProcedimento";
						break;

					case "ajuste_grupoProgramacoes":
						strOK = "avancado_erroProgramacao";
						break;

					case "ajuste_grupoTestes":
						strOK = "avancado_erroTeste";
						break;

					default:
						strOK = "avancado_erroAjuste";
						break;
				}

				await ExibirMensagemFinalizar(strOK);
			}
			else
			{
				await ExibirMensagemFinalizarOverride();
			}

			finalizarAjusteTokenSource?.Cancel();
		}

		/// <summary>
		/// Lets sub-presenters make the UI query Cancelar's CanExecute again when their state
		/// changes.
		/// </summary>
		public void RaiseCancelarCanExecuteChanged()
		{
			CancelarCommand.RaiseCanExecuteChanged();
		}
	}
}
