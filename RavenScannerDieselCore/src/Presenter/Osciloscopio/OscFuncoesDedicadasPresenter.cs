/*
 * Presents the menu of dedicated oscilloscope functions and sends each button to its next screen.
 * The constructor wires the back, three-channel oscilloscope and compression test commands. Show
 * refreshes a cached copy of the compression guide setting from SettingsService before displaying
 * the view. Back goes to the main menu, the three-channel command starts the oscilloscope through
 * OsciloscopioUtil, and the compression test command opens the compression guide.
 */
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio;
using System.Threading.Tasks;
using Xamarin.Forms;
using Raven.ScannerDiesel.Core.Util;

namespace Raven.ScannerDiesel.Core.Presenter.Osciloscopio
{
	public class OscFuncoesDedicadasPresenter : BaseXFPresenter<IOscFuncoesDedicadasView>
	{
		#region Properties

		private static readonly NLog.Logger logger = NLog.LogManager.GetLogger(typeof(OscFuncoesDedicadasPresenter).FullName);

		/// <summary>
		/// Local copy of SettingsService.TesteCompressaoExibirGuia, refreshed by
		/// CarregaConfiguracoes on every Show.
		/// </summary>
		private bool testeCompressaoExibirGuia;
		#endregion

		#region Commands

		private AsyncDelegateCommand _VoltarCommand;
		public AsyncDelegateCommand VoltarCommand
		{
			get => _VoltarCommand;
			set => ChangeProperty(ref _VoltarCommand, value);
		}

		private AsyncDelegateCommand _Osc3CanaisCommand;
		public AsyncDelegateCommand Osc3CanaisCommand
		{
			get => _Osc3CanaisCommand;
			set => ChangeProperty(ref _Osc3CanaisCommand, value);
		}

		private AsyncDelegateCommand _TesteCompressaoCommand;
		public AsyncDelegateCommand TesteCompressaoCommand
		{
			get => _TesteCompressaoCommand;
			set => ChangeProperty(ref _TesteCompressaoCommand, value);
		}

		private AsyncDelegateCommand _TesteSecundarioCommand;
		public AsyncDelegateCommand TesteSecundarioCommand
		{
			get => _TesteSecundarioCommand;
			set => ChangeProperty(ref _TesteSecundarioCommand, value);
		}

		private AsyncDelegateCommand _TesteSincronismoCommand;
		public AsyncDelegateCommand TesteSincronismoCommand
		{
			get => _TesteSincronismoCommand;
			set => ChangeProperty(ref _TesteSincronismoCommand, value);
		}

		#endregion

		#region Contrutores
		public OscFuncoesDedicadasPresenter(Aplicativo Aplicativo) : base(Aplicativo)
		{
			VoltarCommand = new AsyncDelegateCommand(OnVoltar);
			Osc3CanaisCommand = new AsyncDelegateCommand(OnOsc3Canais);
			TesteCompressaoCommand = new AsyncDelegateCommand(OnTesteCompressao);
		}

		#endregion

		#region Methods

		public Task Show()
		{
			CarregaConfiguracoes();
			return ShowView();
		}

		/// <summary>
		/// Copies the setting into the field only when it differs from the cached value; no
		/// asynchronous work happens, so the task it returns is already complete.
		/// </summary>
		private Task CarregaConfiguracoes()
		{
			var settingsService = Aplicativo.GetService<SettingsService>();
			if (settingsService.TesteCompressaoExibirGuia != testeCompressaoExibirGuia)
			{
				testeCompressaoExibirGuia = settingsService.TesteCompressaoExibirGuia;
			}

			return Task.CompletedTask;
		}

		/// <summary>
		/// Starts the main menu's Show without awaiting it and completes at once.
		/// </summary>
		private Task OnVoltar()
		{
			Aplicativo.GetPresenter<MenuPrincipalPresenter>().Show();
			return Task.CompletedTask;
		}

		private async Task OnOsc3Canais()
		{
			// Passes true here, whereas the compression guide's test button passes false to the
			// same initializer.
			await OsciloscopioUtil.InicializaOscilocopio(Aplicativo, true);
		}

		private async Task OnTesteCompressao()
		{
			await Aplicativo.GetPresenter<OscGuiaTesteCompressaoPresenter>().Show();
		}

		#endregion
	}
}
