/*
 * Backs a dialog for choosing the voltage scale of one oscilloscope channel. ShowAsync stores the
 * channel number, its data and a title, then shows the view, which binds to the command
 * properties. Each scale command records the pressed button in Botao and sends a fixed scale code
 * for Canal through the oscilloscope of the Bluetooth service. The auto-range command sends an
 * auto-range request instead. Both paths share one guard key, so their sends cannot overlap.
 * AtualizaValores writes scale and auto-range values into the stored DadosCanal, and cancelling
 * closes the view and drops that data.
 */
using NLog;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Raven.ScannerDiesel.Core.Presenter.Osciloscopio
{
	public class OscDialogoEscalaTensaoPresenter : BaseXFDialogPresenter<IOscDialogoEscalaTensaoView>
	{
		/// <summary>
		/// Shared by EscalaTensao and EscalaTensaoAutoRange. A press that arrives while the guard
		/// is held returns at once without sending anything.
		/// </summary>
		private const string guardKey = "guard";
		/// <summary>
		/// Holds the button pressed last. Every handler except OnCancelar sets it.
		/// </summary>
		private BotaoEscalaTensao _Botao;
		private int _Canal;
		private string _Titulo;
		private AsyncDelegateCommand _EscalaTensao50mVCommand;
		private AsyncDelegateCommand _EscalaTensao100mVCommand;
		private AsyncDelegateCommand _EscalaTensao200mVCommand;
		private AsyncDelegateCommand _EscalaTensao500mVCommand;
		private AsyncDelegateCommand _EscalaTensao1VCommand;
		private AsyncDelegateCommand _EscalaTensao2VCommand;
		private AsyncDelegateCommand _EscalaTensao5VCommand;
		private AsyncDelegateCommand _EscalaTensao10VCommand;
		private AsyncDelegateCommand _EscalaTensao20VCommand;
		private AsyncDelegateCommand _EscalaTensaoOffCommand;
		private AsyncDelegateCommand _EscalaTensaoAutoRangeCommand;
		private AsyncDelegateCommand _CancelarCommand;
		private DadosCanal _DadosCanal;

		public BotaoEscalaTensao Botao
		{
			get => _Botao;
			set => ChangeProperty(ref _Botao, value);
		}

		public int Canal
		{
			get => _Canal;
			set => ChangeProperty(ref _Canal, value);
		}

		public string Titulo
		{
			get => _Titulo;
			set => ChangeProperty(ref _Titulo, value);
		}

		public AsyncDelegateCommand EscalaTensao50mVCommand
		{
			get => _EscalaTensao50mVCommand;
			set => ChangeProperty(ref _EscalaTensao50mVCommand, value);
		}

		public AsyncDelegateCommand EscalaTensao100mVCommand
		{
			get => _EscalaTensao100mVCommand;
			set => ChangeProperty(ref _EscalaTensao100mVCommand, value);
		}

		public AsyncDelegateCommand EscalaTensao200mVCommand
		{
			get => _EscalaTensao200mVCommand;
			set => ChangeProperty(ref _EscalaTensao200mVCommand, value);
		}

		public AsyncDelegateCommand EscalaTensao500mVCommand
		{
			get => _EscalaTensao500mVCommand;
			set => ChangeProperty(ref _EscalaTensao500mVCommand, value);
		}

		public AsyncDelegateCommand EscalaTensao1VCommand
		{
			get => _EscalaTensao1VCommand;
			set => ChangeProperty(ref _EscalaTensao1VCommand, value);
		}

		public AsyncDelegateCommand EscalaTensao2VCommand
		{
			get => _EscalaTensao2VCommand;
			set => ChangeProperty(ref _EscalaTensao2VCommand, value);
		}

		public AsyncDelegateCommand EscalaTensao5VCommand
		{
			get => _EscalaTensao5VCommand;
			set => ChangeProperty(ref _EscalaTensao5VCommand, value);
		}

		public AsyncDelegateCommand EscalaTensao10VCommand
		{
			get => _EscalaTensao10VCommand;
			set => ChangeProperty(ref _EscalaTensao10VCommand, value);
		}

		public AsyncDelegateCommand EscalaTensao20VCommand
		{
			get => _EscalaTensao20VCommand;
			set => ChangeProperty(ref _EscalaTensao20VCommand, value);
		}

		public AsyncDelegateCommand EscalaTensaoOffCommand
		{
			get => _EscalaTensaoOffCommand;
			set => ChangeProperty(ref _EscalaTensaoOffCommand, value);
		}

		public AsyncDelegateCommand EscalaTensaoAutoRangeCommand
		{
			get => _EscalaTensaoAutoRangeCommand;
			set => ChangeProperty(ref _EscalaTensaoAutoRangeCommand, value);
		}
		
		public AsyncDelegateCommand CancelarCommand
		{
			get => _CancelarCommand;
			set => ChangeProperty(ref _CancelarCommand, value);
		}

		/// <summary>
		/// Null until ShowAsync sets it and again after OnCancelar. AtualizaValores checks for null
		/// before writing.
		/// </summary>
		public DadosCanal DadosCanal
		{
			get => _DadosCanal;
			set => ChangeProperty(ref _DadosCanal, value);
		}

		/// <summary>
		/// Each command wraps one private handler. The view only needs to bind to these properties.
		/// </summary>
		public OscDialogoEscalaTensaoPresenter(Aplicativo Aplicativo) : base(Aplicativo)
		{
			EscalaTensao50mVCommand = new AsyncDelegateCommand(EscalaTensao50mV);
			EscalaTensao100mVCommand = new AsyncDelegateCommand(EscalaTensao100mV);
			EscalaTensao200mVCommand = new AsyncDelegateCommand(EscalaTensao200mV);
			EscalaTensao500mVCommand = new AsyncDelegateCommand(EscalaTensao500mV);
			EscalaTensao1VCommand = new AsyncDelegateCommand(EscalaTensao1V);
			EscalaTensao2VCommand = new AsyncDelegateCommand(EscalaTensao2V);
			EscalaTensao5VCommand = new AsyncDelegateCommand(EscalaTensao5V);
			EscalaTensao10VCommand = new AsyncDelegateCommand(EscalaTensao10V);
			EscalaTensao20VCommand = new AsyncDelegateCommand(EscalaTensao20V);
			EscalaTensaoOffCommand = new AsyncDelegateCommand(EscalaTensaoOff);
			EscalaTensaoAutoRangeCommand = new AsyncDelegateCommand(EscalaTensaoAutoRange);
			CancelarCommand = new AsyncDelegateCommand(OnCancelar);
		}

		/// <summary>
		/// Canal, DadosCanal and Titulo are assigned before ShowView, so the view has them when it
		/// appears. Canal is read later by every send.
		/// </summary>
		public Task ShowAsync(string titulo, DadosCanal dados, int canal)
		{
			Canal = canal;
			DadosCanal = dados;
			Titulo = titulo;
			return ShowView(true);
		}

		/// <summary>
		/// The scale handlers map buttons to codes in ascending order. 50 mV sends 3, and each
		/// following button sends one more, up to 20 V, which sends 11. Off sends 0. Botao is
		/// assigned before EscalaTensao checks the guard, so it changes even when the send is
		/// skipped.
		/// </summary>
		private Task EscalaTensao50mV()
		{
			Botao = BotaoEscalaTensao.EscalaTensao50mV;
			return EscalaTensao(3);
		}

		private Task EscalaTensao100mV()
		{
			Botao = BotaoEscalaTensao.EscalaTensao100mV;
			return EscalaTensao(4);
		}

		private Task EscalaTensao200mV()
		{
			Botao = BotaoEscalaTensao.EscalaTensao200mV;
			return EscalaTensao(5);
		}

		private Task EscalaTensao500mV()
		{
			Botao = BotaoEscalaTensao.EscalaTensao500mV;
			return EscalaTensao(6);
		}

		private Task EscalaTensao1V()
		{
			Botao = BotaoEscalaTensao.EscalaTensao1V;
			return EscalaTensao(7);
		}
		private Task EscalaTensao2V()
		{
			Botao = BotaoEscalaTensao.EscalaTensao2V;
			return EscalaTensao(8);
		}

		private Task EscalaTensao5V()
		{
			Botao = BotaoEscalaTensao.EscalaTensao5V;
			return EscalaTensao(9);
		}
		private Task EscalaTensao10V()
		{
			Botao = BotaoEscalaTensao.EscalaTensao10V;
			return EscalaTensao(10);
		}
		private Task EscalaTensao20V()
		{
			Botao = BotaoEscalaTensao.EscalaTensao20V;
			return EscalaTensao(11);
		}
		private Task EscalaTensaoOff()
		{
			Botao = BotaoEscalaTensao.EscalaTensaoOff;
			return EscalaTensao(0);
		}

		/// <summary>
		/// Botao is set only after the guard is taken, unlike the scale handlers. The request goes
		/// to CanalMudaAutoRange and carries no scale code.
		/// </summary>
		private async Task EscalaTensaoAutoRange()
		{
			if (!AsyncLock(guardKey)) return;
			try
			{
				Botao = BotaoEscalaTensao.EscalaTensaoAutoRange;
				await Aplicativo.GetService<BluetoothService>().Osciloscopio.CanalMudaAutoRange(Canal);
			}
			finally
			{
				// The guard is released in finally, so it is freed even if the Bluetooth call
				// throws. Without this, later presses would keep returning early.
				AsyncRelease(guardKey);
			}
		}

		/// <summary>
		/// Clearing DadosCanal after closing turns any later AtualizaValores call into a no-op.
		/// </summary>
		Task OnCancelar()
		{
			CloseView();
			DadosCanal = null;
			return Task.CompletedTask;
		}

		/// <summary>
		/// EscalaTensao is public, so it can be called with any code, not only the ones the buttons
		/// use. It uses the same guard as the button handlers.
		/// </summary>
		public async Task EscalaTensao(int escala)
		{
			if (!AsyncLock(guardKey)) return;
			try
			{				
				await Aplicativo.GetService<BluetoothService>().Osciloscopio.CanalMudaEscala(Canal, escala);				
			}
			finally
			{
				AsyncRelease(guardKey);
			}
		}

		/// <summary>
		/// Only the stored DadosCanal object is changed. If the dialog was never shown or was
		/// cancelled, the values are dropped.
		/// </summary>
		public void AtualizaValores(int escala, bool autoRange)
		{
			if (DadosCanal != null)
			{
				DadosCanal.AutoRange = autoRange;
				DadosCanal.EscalaTensao = escala;
			}
		}

		static readonly Logger logger = LogManager.GetLogger(typeof(OsciloscopioPresenter).FullName);
	}
}
