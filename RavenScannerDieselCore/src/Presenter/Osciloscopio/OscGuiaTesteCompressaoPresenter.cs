/*
 * Runs the step-by-step setup guide for the oscilloscope compression test. The view shows the page
 * held in GuiaAtual, where the user picks test mode, clamp range, current scale and cylinder
 * count. Show resets to page 1 and loads these four choices from SettingsService, and the choice
 * handlers write their changes back so the next visit reopens with them. The previous and next
 * commands move through pages up to 7, skipping pages 4 and 6 in mode 1. Starting the test
 * initializes the oscilloscope and opens the compression test screen; start and exit both reset
 * GuiaAtual to 0.
 */
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Util;

namespace Raven.ScannerDiesel.Core.Presenter.Osciloscopio
{
    public class OscGuiaTesteCompressaoPresenter : BaseXFPresenter<IOscGuiaTesteCompressaoView>
    {
		#region Propriedades

		private AsyncDelegateCommand _TestePorTensaoCommand;
        public AsyncDelegateCommand TestePorTensaoCommand
        {
            get => _TestePorTensaoCommand;
            set => ChangeProperty(ref _TestePorTensaoCommand, value);
        }

        private AsyncDelegateCommand _TestePorCorrenteCommand;
        public AsyncDelegateCommand TestePorCorrenteCommand
        {
		    get => _TestePorCorrenteCommand;
		    set => ChangeProperty(ref _TestePorCorrenteCommand, value);
        }

		/// <summary>
		/// Current guide page: Show sets 1, OnGuia sets 2, the page commands move it up to 7, and
		/// leaving through OnTeste or OnSair sets 0.
		/// </summary>
		private int _GuiaAtual;
		public int GuiaAtual
		{
			get => _GuiaAtual;
			set => ChangeProperty(ref _GuiaAtual, value);
        }
        
        /// <summary>
        /// OnTestePorTensao sets 1 and OnTestePorCorrente sets 2; in mode 1 the page commands skip
        /// pages 4 and 6.
        /// </summary>
        private int _TesteCompressaoModo;
		public int TesteCompressaoModo
		{
			get => _TesteCompressaoModo;
			set => ChangeProperty(ref _TesteCompressaoModo, value);
		}

        /// <summary>
        /// Stepped by factors of ten, so starting from 1, 10 or 100 it stays among those three
        /// values.
        /// </summary>
        private int _EscalaCorrente;
		public int EscalaCorrente
		{
			get => _EscalaCorrente;
			set => ChangeProperty(ref _EscalaCorrente, value);
		}

        private bool _ExibirBotaoTestePorCorrente;
		public bool ExibirBotaoTestePorCorrente
		{
			get => _ExibirBotaoTestePorCorrente;
			set => ChangeProperty(ref _ExibirBotaoTestePorCorrente, value);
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
        
        private AsyncDelegateCommand _GuiaCommand;
		public AsyncDelegateCommand GuiaCommand
		{
			get => _GuiaCommand;
			set => ChangeProperty(ref _GuiaCommand, value);
		}
        
        private AsyncDelegateCommand _TesteCommand;
		public AsyncDelegateCommand TesteCommand
		{
			get => _TesteCommand;
			set => ChangeProperty(ref _TesteCommand, value);
		}
        
        private AsyncDelegateCommand _SairCommand;
		public AsyncDelegateCommand SairCommand
		{
			get => _SairCommand;
			set => ChangeProperty(ref _SairCommand, value);
        }
        
        /// <summary>
        /// The add and subtract commands move it through the sequence 3, 4, 5, 6, 8.
        /// </summary>
        private int _TotalCilindro;
		public int TotalCilindro
		{
			get => _TotalCilindro;
			set => ChangeProperty(ref _TotalCilindro, value);
        }

		private AsyncDelegateCommand _SubtrairCilindroCommand;
		public AsyncDelegateCommand SubtrairCilindroCommand
		{
			get => _SubtrairCilindroCommand;
			set => ChangeProperty(ref _SubtrairCilindroCommand, value);
        }

        private AsyncDelegateCommand _AdicionarCilindroCommand;
		public AsyncDelegateCommand AdicionarCilindroCommand
		{
			get => _AdicionarCilindroCommand;
			set => ChangeProperty(ref _AdicionarCilindroCommand, value);
		}

		private AsyncDelegateCommand _SubtrairEscalaCorrenteCommand;
		public AsyncDelegateCommand SubtrairEscalaCorrenteCommand
		{
			get => _SubtrairEscalaCorrenteCommand;
			set => ChangeProperty(ref _SubtrairEscalaCorrenteCommand, value);
        }

        private AsyncDelegateCommand _AdicionarEscalaCorrenteCommand;
		public AsyncDelegateCommand AdicionarEscalaCorrenteCommand
		{
			get => _AdicionarEscalaCorrenteCommand;
			set => ChangeProperty(ref _AdicionarEscalaCorrenteCommand, value);
        }

        private AsyncDelegateCommand _TesteAmp80ACommand;
		public AsyncDelegateCommand TesteAmp80ACommand
		{
			get => _TesteAmp80ACommand;
			set => ChangeProperty(ref _TesteAmp80ACommand, value);
		}

		private AsyncDelegateCommand _TesteAmp400ACommand;
		public AsyncDelegateCommand TesteAmp400ACommand
		{
			get => _TesteAmp400ACommand;
			set => ChangeProperty(ref _TesteAmp400ACommand, value);
        }
        
        private AsyncDelegateCommand _TesteAmp40ACommand;
		public AsyncDelegateCommand TesteAmp40ACommand
		{
			get => _TesteAmp40ACommand;
			set => ChangeProperty(ref _TesteAmp40ACommand, value);
        }
        
        private AsyncDelegateCommand _TesteOutrosAmpCommand;
		public AsyncDelegateCommand TesteOutrosAmpCommand
		{
			get => _TesteOutrosAmpCommand;
			set => ChangeProperty(ref _TesteOutrosAmpCommand, value);
        }
        
        /// <summary>
        /// 40, 80 or 400 from the preset buttons, or 1 from OnTesteOutrosAmp.
        /// </summary>
        private int _TesteCompressaoModoAmp;
		public int TesteCompressaoModoAmp
		{
			get => _TesteCompressaoModoAmp;
			set => ChangeProperty(ref _TesteCompressaoModoAmp, value);
		}
		#endregion

		static readonly NLog.Logger logger = NLog.LogManager.GetLogger(typeof(OscGuiaTesteCompressaoPresenter).FullName);

		public OscGuiaTesteCompressaoPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
			TestePorTensaoCommand = new AsyncDelegateCommand(OnTestePorTensao);
			TestePorCorrenteCommand = new AsyncDelegateCommand(OnTestePorCorrente);
            // Previous is enabled only above page 2, so the command cannot go back from page 2 to
            // page 1; next is disabled on page 7. Both are re-evaluated through
            // RaiseCanExecuteChanged whenever GuiaAtual moves.
            AnteriorCommand = new AsyncDelegateCommand(OnAnterior, () => GuiaAtual > 2);
			ProximoCommand = new AsyncDelegateCommand(OnProximo, () => GuiaAtual != 7);
			GuiaCommand = new AsyncDelegateCommand(OnGuia);
			TesteCommand = new AsyncDelegateCommand(OnTeste);
			SairCommand = new AsyncDelegateCommand(OnSair);
			SubtrairCilindroCommand = new AsyncDelegateCommand(OnSubtrairCilindro);
			AdicionarCilindroCommand = new AsyncDelegateCommand(OnAdicionarCilindro);
			SubtrairEscalaCorrenteCommand = new AsyncDelegateCommand(OnSubtrairEscalaCorrente);
			AdicionarEscalaCorrenteCommand = new AsyncDelegateCommand(OnAdicionarEscalaCorrente);
			TesteAmp80ACommand = new AsyncDelegateCommand(OnTesteAmp80A);
			TesteAmp400ACommand = new AsyncDelegateCommand(OnTesteAmp400A);
			TesteAmp40ACommand = new AsyncDelegateCommand(OnTesteAmp40A);
			TesteOutrosAmpCommand = new AsyncDelegateCommand(OnTesteOutrosAmp);

		}

		/// <summary>
		/// Sets range 1 and saves it, leaving the current scale as it was, unlike the fixed
		/// presets.
		/// </summary>
		private Task OnTesteOutrosAmp()
		{
			TesteCompressaoModoAmp = 1;
			Aplicativo.GetService<SettingsService>().TesteCompressaoModoAmp = TesteCompressaoModoAmp;
			return Task.CompletedTask;
		}

		/// <summary>
		/// The 40 A and 80 A presets both set scale 10 and save both scale and range.
		/// </summary>
		private Task OnTesteAmp40A()
		{
			TesteCompressaoModoAmp = 40;
			EscalaCorrente = 10;
			Aplicativo.GetService<SettingsService>().TesteCompressaoEscalaCorrente = EscalaCorrente;
			Aplicativo.GetService<SettingsService>().TesteCompressaoModoAmp = TesteCompressaoModoAmp;
			return Task.CompletedTask;
		}

		private Task OnTesteAmp80A()
		{
			TesteCompressaoModoAmp = 80;
			EscalaCorrente = 10;
			Aplicativo.GetService<SettingsService>().TesteCompressaoEscalaCorrente = EscalaCorrente;
			Aplicativo.GetService<SettingsService>().TesteCompressaoModoAmp = TesteCompressaoModoAmp;
			return Task.CompletedTask;
		}

		/// <summary>
		/// The 400 A preset uses scale 1, ten times smaller than the 40 A and 80 A presets.
		/// </summary>
		private Task OnTesteAmp400A()
		{
			TesteCompressaoModoAmp = 400;
			EscalaCorrente = 1;
			Aplicativo.GetService<SettingsService>().TesteCompressaoEscalaCorrente = EscalaCorrente;
			Aplicativo.GetService<SettingsService>().TesteCompressaoModoAmp = TesteCompressaoModoAmp;
			return Task.CompletedTask;
		}

        public Task Show()
		{
            GuiaAtual = 1;
			// Reads the saved choices so the guide reopens with the values last written by the
			// handlers below.
			TesteCompressaoModoAmp = Aplicativo.GetService<SettingsService>().TesteCompressaoModoAmp;
			TesteCompressaoModo = Aplicativo.GetService<SettingsService>().TesteCompressaoModo;
			TotalCilindro = Aplicativo.GetService<SettingsService>().TesteCompressaoQtdCilindro;
			EscalaCorrente = Aplicativo.GetService<SettingsService>().TesteCompressaoEscalaCorrente;



			// GuiaAtual was just set to 1, so the buttons must re-query CanExecute: previous
			// becomes disabled and next enabled.
			AnteriorCommand?.RaiseCanExecuteChanged();
			ProximoCommand?.RaiseCanExecuteChanged();

            return ShowView();
        }

        /// <summary>
        /// Sets mode 1 and range 40 on the presenter, but only the mode is written to
        /// SettingsService.
        /// </summary>
        private Task OnTestePorTensao()
		{
			TesteCompressaoModo = 1;
			TesteCompressaoModoAmp = 40;
			Aplicativo.GetService<SettingsService>().TesteCompressaoModo = TesteCompressaoModo;
			return Task.CompletedTask;
		}

		private Task OnTestePorCorrente()
		{
			TesteCompressaoModo = 2;
			Aplicativo.GetService<SettingsService>().TesteCompressaoModo = TesteCompressaoModo;
			return Task.CompletedTask;
		}

		private Task OnGuia()
		{
			GuiaAtual = 2;
			return Task.CompletedTask;
		}

		/// <summary>
		/// In mode 1, a step back that lands on 6 or 4 moves one page further, mirroring OnProximo:
		/// 7 goes to 5, 5 to 3, then 3 to 2. In other modes, or outside pages 2 to 7, it simply
		/// decrements.
		/// </summary>
		private Task OnAnterior()
		{
		    if (TesteCompressaoModo == 1 && GuiaAtual <= 7 && GuiaAtual > 1)
		    {
		        GuiaAtual--;

		        GuiaAtual = GuiaAtual == 6 ? 5 : GuiaAtual;
		        GuiaAtual = GuiaAtual == 4 ? 3 : GuiaAtual;
		    }
		    else
		    {
		        GuiaAtual--;
		    }
			AnteriorCommand?.RaiseCanExecuteChanged();
			ProximoCommand?.RaiseCanExecuteChanged();
			return Task.CompletedTask;
		}

		/// <summary>
		/// In mode 1, a step forward that lands on 4 or 6 moves one page further, so the pages
		/// visited are 1, 2, 3, 5, 7; for example, 3 becomes 4 and then 5. Other modes visit every
		/// page in turn. The method has no upper bound of its own; the command's CanExecute stops
		/// it at 7.
		/// </summary>
		private Task OnProximo()
		{
			if (TesteCompressaoModo == 1 && GuiaAtual < 7 && GuiaAtual >= 1)
			{
				GuiaAtual++;

				GuiaAtual = GuiaAtual == 4 ? 5 : GuiaAtual;
				GuiaAtual = GuiaAtual == 6 ? 7 : GuiaAtual;
			}
			else
			{
				GuiaAtual++;
			}
			AnteriorCommand?.RaiseCanExecuteChanged();
			ProximoCommand?.RaiseCanExecuteChanged();
			return Task.CompletedTask;
		}

        /// <summary>
        /// Opens the test screen only when the initializer returns true. GuiaAtual becomes 0 after
        /// the await either way, so a failed start also leaves the guide at page 0.
        /// </summary>
        private async Task OnTeste()
		{
            var result = await OsciloscopioUtil.InicializaOscilocopio(Aplicativo, false);
			if (result)
			{
				await Aplicativo.GetPresenter<OscTesteCompressaoPresenter>().Show();
			}
			GuiaAtual = 0;
		}

		/// <summary>
		/// Resets the page, then starts the dedicated functions menu's Show without awaiting it.
		/// </summary>
		private Task OnSair()
		{
			GuiaAtual = 0;
			Aplicativo.GetPresenter<OscFuncoesDedicadasPresenter>().Show();
            return Task.CompletedTask;
		}

		/// <summary>
		/// Steps down the sequence 8, 6, 5, 4, 3. A count of 3 stays at 3, and any value outside
		/// the sequence, such as 7, becomes 3. The result is saved every time, even when it is
		/// unchanged.
		/// </summary>
		private Task OnSubtrairCilindro()
		{
			if (TotalCilindro == 8)
			{
				TotalCilindro = 6;
			}
			else if (TotalCilindro == 6)
			{
				TotalCilindro = 5;
			}
			else if (TotalCilindro == 5)
			{
				TotalCilindro = 4;
			}
			else if (TotalCilindro == 4)
			{
				TotalCilindro = 3;
			}
			else
			{
				TotalCilindro = 3;
			}

			Aplicativo.GetService<SettingsService>().TesteCompressaoQtdCilindro = TotalCilindro;
			return Task.CompletedTask;
		}

		/// <summary>
		/// Steps up the sequence 3, 4, 5, 6, 8. A count of 8, or any value outside the sequence,
		/// becomes 8, and the result is always saved.
		/// </summary>
		private Task OnAdicionarCilindro()
		{
			if (TotalCilindro == 3)
			{
				TotalCilindro = 4;
			}
			else if (TotalCilindro == 4)
			{
				TotalCilindro = 5;
			}
			else if (TotalCilindro == 5)
			{
				TotalCilindro = 6;
			}
			else if (TotalCilindro == 6)
			{
				TotalCilindro = 8;
			}
			else
			{
				TotalCilindro = 8;
			}

			Aplicativo.GetService<SettingsService>().TesteCompressaoQtdCilindro = TotalCilindro;
			return Task.CompletedTask;
		}

		/// <summary>
		/// Divides by ten with integer division while above 1, so 100 goes to 10 and 10 to 1. At 1
		/// nothing changes and nothing is saved.
		/// </summary>
		private Task OnSubtrairEscalaCorrente()
		{
			if (EscalaCorrente > 1)
			{
				EscalaCorrente /= 10;
				Aplicativo.GetService<SettingsService>().TesteCompressaoEscalaCorrente = EscalaCorrente;
			}
			return Task.CompletedTask;
        }
        
        /// <summary>
        /// Multiplies by ten while below 100, so 1 goes to 10 and 10 to 100. At 100 both the value
        /// and the saved setting stay as they are.
        /// </summary>
        private Task OnAdicionarEscalaCorrente()
		{
			if (EscalaCorrente < 100)
			{
				EscalaCorrente *= 10;
				Aplicativo.GetService<SettingsService>().TesteCompressaoEscalaCorrente = EscalaCorrente;
			}
			return Task.CompletedTask;
		}
	}
}
