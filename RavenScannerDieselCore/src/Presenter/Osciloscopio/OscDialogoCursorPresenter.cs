/*
 * Runs the oscilloscope cursor dialog. ShowAsync loads the title, cursor data, active channel list
 * and the amplitude and time display flags into change-notifying properties, then shows the view.
 * The origin, amplitude and time commands each run under one shared guard key, set the dialog
 * result to true, update local state and pass the change to the oscilloscope presenter fetched
 * from the application. Cancel only closes the view.
 */
using DevExpress.Xpo;
using NLog;
using Plugin;
using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace Raven.ScannerDiesel.Core.Presenter.Osciloscopio
{
	public class OscDialogoCursorPresenter : BaseXFDialogPresenter<IOscDialogoCursorView, Boolean>
	{
		private static readonly Logger logger = LogManager.GetLogger(typeof(OscDialogoCursorPresenter).FullName);
		/// <summary>
		/// All three cursor commands lock this same key, so a command invoked while another holds
		/// it returns at once without acting.
		/// </summary>
		private const string guardKey = "guard";

		private String _Titulo;
		public String Titulo
		{
			get { return _Titulo; }
			set { base.ChangeProperty(ref _Titulo, value); }
		}

		private Boolean _ExibirAmplitude;
		public Boolean ExibirAmplitude
		{
			get { return _ExibirAmplitude; }
			set { base.ChangeProperty(ref _ExibirAmplitude, value); }
		}

		private Boolean _ExibirTempo;
		public Boolean ExibirTempo
		{
			get { return _ExibirTempo; }
			set { base.ChangeProperty(ref _ExibirTempo, value); }
		}
		private DadosCursor _Dados;
		public DadosCursor Dados
		{
			get { return _Dados; }
			set { base.ChangeProperty(ref _Dados, value); }
		}

		private CanalOrigem _CursorOrigem;
		public CanalOrigem CursorOrigem
		{
			get { return _CursorOrigem; }
			set { base.ChangeProperty(ref _CursorOrigem, value); }
		}

		private List<CanalOrigem> _CanaisAtivos;
		public List<CanalOrigem> CanaisAtivos
		{
			get { return _CanaisAtivos; }
			set { base.ChangeProperty(ref _CanaisAtivos, value); }
		}

		private AsyncDelegateCommand _CursorOrigemCommand;
		public AsyncDelegateCommand CursorOrigemCommand
		{
			get { return _CursorOrigemCommand; }
			set { base.ChangeProperty(ref _CursorOrigemCommand, value); }
		}

		private AsyncDelegateCommand _CursorAmplitudeCommand;
		public AsyncDelegateCommand CursorAmplitudeCommand
		{
			get { return _CursorAmplitudeCommand; }
			set { base.ChangeProperty(ref _CursorAmplitudeCommand, value); }
		}

		private AsyncDelegateCommand _CursorTempoCommand;
		public AsyncDelegateCommand CursorTempoCommand
		{
			get { return _CursorTempoCommand; }
			set { base.ChangeProperty(ref _CursorTempoCommand, value); }
		}

		private AsyncDelegateCommand _CancelarCommand;
		public AsyncDelegateCommand CancelarCommand
		{
			get { return _CancelarCommand; }
			set { base.ChangeProperty(ref _CancelarCommand, value); }
		}


		public OscDialogoCursorPresenter(Aplicativo Aplicativo) : base(Aplicativo)
		{
			CursorOrigemCommand = new AsyncDelegateCommand(OnCursorOrigem);
			CursorAmplitudeCommand = new AsyncDelegateCommand(OnCursorAmplitude);
			CursorTempoCommand = new AsyncDelegateCommand(OnCursorTempo);
			CancelarCommand = new AsyncDelegateCommand(OnCancelar);
		}

		/// <summary>
		/// canaisAtivos must not be null, because its Count is read before the view is shown; the
		/// returned task comes from base.ShowView.
		/// </summary>
		public Task ShowAsync(String titulo, DadosCursor dados, List<CanalOrigem> canaisAtivos, Boolean exibirAmplitude, Boolean exibirTempo)
		{
			this.Titulo = titulo;
			this.Dados = dados;
			this.CanaisAtivos = canaisAtivos;
			this.ExibirAmplitude = ExibirAmplitude = exibirAmplitude;
			this.ExibirTempo = ExibirTempo = exibirTempo;
			// The origin is taken from dados only when at least one channel is active; with an
			// empty list CursorOrigem keeps whatever value it already had.
			if(CanaisAtivos.Count >= 1)
							{ this.CursorOrigem = CursorOrigem = dados.Origem; }

			return base.ShowView();
		}

		/// <summary>
		/// Closes without setting Resultado, so cancelling leaves the result as the cursor commands
		/// left it.
		/// </summary>
		private Task OnCancelar()
		{
			base.CloseView();
			return Task.CompletedTask;
		}

		private Task OnCursorOrigem()
		{
			// Checked before the try, so the finally release runs only when the lock was actually
			// taken.
			if(AsyncLock(guardKey) == false)
				return Task.CompletedTask;
			try
			{
				// Set before any change so the caller sees that a cursor setting was touched, even
				// if the later call throws.
				base.Resultado = true;
						// Canais foram ativados
						if(CanaisAtivos.Count > 1)
						{
								// Ajusta o Canal do Cursor
								int index = CanaisAtivos.LastIndexOf(CursorOrigem);
								// Steps to the next channel and wraps. With [A, B, C]: origin C
								// has index 2, which equals Count - 1, so it goes to A; origin A
								// goes to B. An origin not in the list gives -1 and so also lands
								// on the first channel.
								if(index == CanaisAtivos.Count - 1)
						{ CursorOrigem = CursorOrigem = CanaisAtivos.FirstOrDefault(); }
						else
						{ CursorOrigem = CursorOrigem = CanaisAtivos[index + 1]; }
						}
						// Runs even with a single active channel, re-sending the unchanged origin.
						Aplicativo.GetPresenter<OsciloscopioPresenter>().CursorOrigem(CursorOrigem);
			}
			finally
			{
				// Releases the key even when the oscilloscope presenter throws, so later commands
				// are not blocked.
				AsyncRelease(guardKey);
			}
			return Task.CompletedTask;
		}

		private Task OnCursorAmplitude()
		{
			if(AsyncLock(guardKey) == false)
				return Task.CompletedTask;
			try
			{
				base.Resultado = true;
				// Flips the local flag, then notifies the oscilloscope presenter through a call
				// that passes no value.
				ExibirAmplitude = ExibirAmplitude = !ExibirAmplitude;
						Aplicativo.GetPresenter<OsciloscopioPresenter>().CursorExibirAmplitude();
			}
			finally
			{
				AsyncRelease(guardKey);
			}
			return Task.CompletedTask;
		}

		private Task OnCursorTempo()
		{
			if(AsyncLock(guardKey) == false)
				return Task.CompletedTask;
			try
			{
				base.Resultado = true;
				// Same toggle-then-notify pattern as amplitude, for the time cursor.
				ExibirTempo = ExibirTempo = !ExibirTempo;
						Aplicativo.GetPresenter<OsciloscopioPresenter>().CursorExibirTempo();
			}
			finally
			{
				AsyncRelease(guardKey);
			}
			return Task.CompletedTask;
		}
	}
}
