/*
 * Runs the expansion-file download screen and reports through a task whether the app's two
 * expansion files ended up on disk and passed the final check. ShowForDownload creates a fresh
 * completion source and cancellation source and shows the view; the view's Appearing event then
 * starts AtualizarObb, which must run only after those two fields exist. AtualizarObb asks the
 * license service for the two file URLs and sizes, queues each local file that is missing or has
 * the wrong length, and downloads the queue in order while progress events update Progresso. Every
 * exit path completes the shared completion source, false through Fail or true after the files
 * pass CheckExpansionFiles, and the cancel command only raises flags that AtualizarObb checks
 * between steps.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.ViewsXF;
using Xamarin.Forms;
using System.IO;
using System.Net.Http;
using System.Collections.Generic;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core;
using NLog;

namespace Raven.ScannerDiesel.Core.Presenter
{
	public class ExpansionFileDownloaderPresenter : BaseXFPresenter<IExpansionFileDownloaderView>
	{
		private static readonly Logger logger = LogManager.GetLogger(typeof(ExpansionFileDownloaderPresenter).FullName);

		private TaskCompletionSource<bool> tcs;
		private CancellationTokenSource cts;
		private ResumableWebClient webClient;
		
		/// <summary>
		/// Sum of the expected sizes of the queued files only; it is the denominator for every
		/// progress value.
		/// </summary>
		private int totalDownloadSize;
		/// <summary>
		/// Bytes counted as already done: leftover bytes of partial files plus the full size of
		/// each file finished in this run.
		/// </summary>
		private int currentDownloadSize;

		private bool _ProgressoIndeterminado;
		public bool ProgressoIndeterminado
		{
			get { return _ProgressoIndeterminado; }
			set { ChangeProperty(ref _ProgressoIndeterminado, value); }
		}

		private int _Progresso;
		public int Progresso
		{
			get { return _Progresso; }
			set { ChangeProperty(ref _Progresso, value); }
		}

		private AsyncDelegateCommand _CancelarCommand;
		public AsyncDelegateCommand CancelarCommand
		{
			get { return _CancelarCommand; }
			set { ChangeProperty(ref _CancelarCommand, value); }
		}

		public ExpansionFileDownloaderPresenter(Aplicativo Aplicativo) 
			: base(Aplicativo)
		{
			
			webClient = new ResumableWebClient();
			webClient.DownloadProgressChanged += WebClient_DownloadProgressChanged;

			CancelarCommand = new AsyncDelegateCommand(OnCancelar);

			View.Appearing += View_Appearing;
		}

		void View_Appearing(object sender, EventArgs e)
		{
			AtualizarObb();			
		}

		/// <summary>
		/// Progresso is in tenths of a percent (0 to 1000), not 0 to 100. For example, with 2000
		/// bytes queued, 500 already counted and 300 received in the current transfer: (300 + 500)
		/// * 1000 / 2000 = 400.
		/// </summary>
		void WebClient_DownloadProgressChanged(object sender, ResumableDownloadProgressChangedEventArgs e)
		{
			double percentage = (e.BytesReceived + currentDownloadSize) * 1000.0f / totalDownloadSize;
			Progresso = (int)Math.Floor(percentage);
		}

		/// <summary>
		/// Completes the task awaited by ShowForDownload with false; the caller must return right
		/// after, because a second result on the same source would throw.
		/// </summary>
		private void Fail()
		{
			tcs.SetResult(false);
		}

		private async void AtualizarObb()
		{
			ProgressoIndeterminado = true;
			Result<Scanner3.Droid.LicenseCheckResult> license = new Result<Scanner3.Droid.LicenseCheckResult>();
			Result<string[]> arquivos = new Result<string[]>();
			Result<int[]> tamanhos = new Result<int[]>();
			var strings = Aplicativo.GetService<IStringsService>(); 

			await Scanner3.Droid.ExpansionFileHandler.GetFiles(license, arquivos, tamanhos);
			
			// A cancel pressed while the license query was running is honoured here, before any
			// dialog or download starts.
			if (cts.IsCancellationRequested) {
				Fail();
				return;
			}

			// On an application error the user may retry; yes restarts the whole method, which
			// runs its own checks and sets the result itself.
			if (license.Value.Response == Scanner3.Droid.LicenseCheckerResponse.ApplicationError) {
				var retornoErroInternet = await Aplicativo.GetPresenter<DialogoConfirmarPresenter>() 
					.ShowYesNo(strings.GetString("expansion_erroInternet"));
				if (retornoErroInternet == RespostaDialogoConfirmacao.Sim) {
					AtualizarObb();
				} else {
					Fail();
				}
				return;
			}
			// Anything other than exactly two URLs and two sizes (main, then patch) is treated
			// like a refused license: the user is sent to the store page for this package and the
			// result is false.
			if (license.Value.Response == Scanner3.Droid.LicenseCheckerResponse.DontAllow 
				|| arquivos.Value.Length != 2 || tamanhos.Value.Length != 2) {
				await Aplicativo.GetPresenter<DialogoConfirmarPresenter>()
					.ShowOk(strings.GetString("expansion_erroLicenca"));
				var settings = Aplicativo.GetService<SettingsService>();
				var dispositivo = Aplicativo.GetService<IDispositivoService>();
				dispositivo.Executar($"market://details?id={settings.PackageName}");
				Fail();
				return;
			}

			var app = (Scanner3.Droid.AplicativoAndroid)Aplicativo;
	
			// Index 0 of the URL and size arrays always pairs with the main file path, and index 1
			// with the patch file path.
			var src = new FileInfo(Path.Combine(app.MainActivity.ObbDir.Path, ExpansionFileInfo.MainExpansionFileName));
			var dst = new FileInfo(Path.Combine(app.MainActivity.ObbDir.Path, ExpansionFileInfo.PatchExpansionFileName));

			totalDownloadSize = 0;
			currentDownloadSize = 0;
			var destFiles = new List<string>();
			var toDownload = new List<string>();
			var toDownloadSizes = new List<int>();
			// A file shorter than expected stays in place and its bytes count as done, so progress
			// starts where it left off; a file of the right length is skipped entirely.
			if (!src.Exists || src.Length != tamanhos.Value [0]) {
				totalDownloadSize += tamanhos.Value [0];
				toDownload.Add(arquivos.Value[0]);
				toDownloadSizes.Add(tamanhos.Value[0]);
				destFiles.Add(src.FullName);
				// A file longer than expected is not a partial download; it is fetched again.
				if (src.Exists && src.Length > tamanhos.Value [0])
					src.Delete();
				else if (src.Exists) 
					currentDownloadSize += (int)src.Length;
			}

			if (!dst.Exists || dst.Length != tamanhos.Value [1]) {
				totalDownloadSize += tamanhos.Value [1];
				toDownload.Add(arquivos.Value [1]);
				toDownloadSizes.Add(tamanhos.Value[1]);
				destFiles.Add(dst.FullName);
				// A file longer than expected is not a partial download; it is fetched again.
				if (dst.Exists && dst.Length > tamanhos.Value [1])
					dst.Delete();
				else if (dst.Exists) 
					currentDownloadSize += (int)dst.Length;
			}

			// Sets the starting value from the partial files before the bar switches from
			// indeterminate to determinate.
			Progresso = (int)Math.Floor(currentDownloadSize * 1000.0f / totalDownloadSize);
			ProgressoIndeterminado = false;

			int idx = 0;
			while (idx < toDownload.Count) {
				logger.Debug("Efetuando download do arquivo {0}", destFiles[idx]);
				try {
				// Append mode together with the seek to the end writes the new bytes after any
				// partial content left on disk.
				using (var st = new FileStream(destFiles[idx], FileMode.Append, FileAccess.Write))
				{
	                st.Seek(st.Length, SeekOrigin.Begin);
	                await webClient.DownloadDataTaskAsync(new Uri(toDownload[idx]), st);
	                st.Close();
	            }
				} catch (Exception ex) {
					// Any exception during a transfer is logged and ends the run with false; the
					// remaining files are not attempted.
					logger.Error(ex, "Falha no download do arquivo {0}", destFiles[idx]);
					Fail();
					return;
				}
				currentDownloadSize += toDownloadSizes[idx];
				// Cancellation is checked only after a file finishes, so an already-finished file
				// stays on disk.
				if (cts.IsCancellationRequested)
					break;
	            ++idx;
			}
            
			if (cts.IsCancellationRequested) {
				Fail();
				return;
			}

			// Even after every transfer succeeds, the result is true only if the files on disk
			// pass this check.
			if (Scanner3.Droid.ExpansionFileHandler.CheckExpansionFiles()) {
				tcs.SetResult(true);
			} else {
				Fail();
			}
		}

		/// <summary>
		/// Only marks the token and cancels the active transfer; AtualizarObb itself sets the
		/// result when it sees the token.
		/// </summary>
		private Task OnCancelar()
		{
			cts.Cancel();
			webClient.CancelAsync();
			return Task.CompletedTask;
		}

		/// <summary>
		/// The fields must be replaced before ShowView, because showing the view raises Appearing,
		/// which starts AtualizarObb using them; the returned task finishes when AtualizarObb sets
		/// the result.
		/// </summary>
		public async Task<bool> ShowForDownload()
		{
			tcs = new TaskCompletionSource<bool>();
			cts = new CancellationTokenSource();
			Progresso = 0;
			await ShowView();
			return await tcs.Task;
		}
	}	
}
