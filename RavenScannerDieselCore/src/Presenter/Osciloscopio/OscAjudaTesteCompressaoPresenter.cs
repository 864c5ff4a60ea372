/*
 * Drives a help screen for the compression test that pages between guides numbered in GuiaAjuda.
 * Show(guia) sets the starting guide before displaying the view. The previous and next commands
 * step that number within 1 to 2, and the back command returns to the compression test screen.
 */
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio;
using Raven.ScannerDiesel.Core.Util;
using Raven.ScannerDiesel.Core.Services;

namespace Raven.ScannerDiesel.Core.Presenter.Osciloscopio
{
	public class OscAjudaTesteCompressaoPresenter : BaseXFPresenter<IOscAjudaTesteCompressaoView>
	{
		#region Propriedades

		private int _GuiaAjuda;
		public int GuiaAjuda
		{
			get => _GuiaAjuda;
			set => ChangeProperty(ref _GuiaAjuda, value);
		}

        private int _TipoAjuda;
        public int TipoAjuda
        {
            get => _TipoAjuda;
            set => ChangeProperty(ref _TipoAjuda, value);
        }

		private AsyncDelegateCommand _VoltarCommand;
		public AsyncDelegateCommand VoltarCommand
		{
			get => _VoltarCommand;
			set => ChangeProperty(ref _VoltarCommand, value);
		}

		private AsyncDelegateCommand _AnteriorCommand;
		public AsyncDelegateCommand AnteriorCommand
		{
			get => _AnteriorCommand;
			set => ChangeProperty(ref _AnteriorCommand, value);
		}

		private AsyncDelegateCommand _ProximoCommand;
		public AsyncDelegateCommand ProximoCommand
		{
			get => _ProximoCommand;
			set => ChangeProperty(ref _ProximoCommand, value);
		}
		#endregion

		static readonly NLog.Logger logger = NLog.LogManager.GetLogger(typeof(OscGuiaTesteCompressaoPresenter).FullName);

		public OscAjudaTesteCompressaoPresenter(Aplicativo Aplicativo) : base(Aplicativo)
		{
			VoltarCommand = new AsyncDelegateCommand(OnVoltar);
			AnteriorCommand = new AsyncDelegateCommand(OnAnterior);
			ProximoCommand = new AsyncDelegateCommand(OnProximo);
		}

		/// <summary>
		/// Awaits the compression test presenter's Show, so leaving help lands back on the test
		/// screen.
		/// </summary>
		private async Task OnVoltar()
		{
			await Aplicativo.GetPresenter<OscTesteCompressaoPresenter>().Show();
		}

		/// <summary>
		/// Sets the guide before ShowView so the view opens on the requested page, not on the one
		/// shown last time.
		/// </summary>
		public Task Show(int guia) {
			GuiaAjuda = guia;
			return ShowView();
		}

		/// <summary>
		/// Steps back only while the guide is above 1, so 2 goes to 1 and 1 or 0 stay as they are.
		/// </summary>
		private Task OnAnterior()
		{
			if (GuiaAjuda > 1 && GuiaAjuda != 0)
			{
				GuiaAjuda--;
			}

			return Task.CompletedTask;
		}

		/// <summary>
		/// Steps forward only from a nonzero guide below 2, so 1 goes to 2 while 0 and 2 stay put;
		/// once the guide is 1 or 2, the two commands keep it there.
		/// </summary>
		private Task OnProximo()
		{
			if (GuiaAjuda < 2 && GuiaAjuda != 0)
			{
				GuiaAjuda++;
				
			}

			return Task.CompletedTask;
		}
	}
}
