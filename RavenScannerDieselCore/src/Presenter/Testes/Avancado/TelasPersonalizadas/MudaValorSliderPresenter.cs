/*
 * Drives a screen where the user picks an integer value inside a range sent by the device, using
 * step buttons or a slider, and reports each change back over Bluetooth. An "Ini_" message sets
 * the text, unit, decimals, range, step, starting value and whether cancel is allowed. Each change
 * is only proposed to the device as a "MudaValor" command and kept in ValorTemporario, with the
 * step buttons off, until the device answers "Set_OK", which commits it to Valor. "Lt_" messages
 * add or update readings shown beside the value. The slider works in offsets from ValorMinimo, and
 * closing the view resets the state.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.Helpers;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas;

namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas
{
	using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
	[ComandoAjuste(ComandoMudaValorSlider)]
	public class MudaValorSliderPresenter : TelaBasePresenter<IMudaValorSliderView>
	{
		private const string ComandoMudaValorSlider = "[MudaValorSlider]";
		/// <summary>
		/// Lock key shared by the increment, decrement and slider handlers, so only one value
		/// change is prepared at a time.
		/// </summary>
		private const string MudarValorLockKey = "MudarValor";

		private string _Texto;
		public string Texto
		{
			get { return _Texto; }
			set { ChangeProperty(ref _Texto, value); }
		}

		private bool _MostraHeaderLeituras;
		public bool MostraHeaderLeituras
		{
			get { return _MostraHeaderLeituras; }
			set { ChangeProperty(ref _MostraHeaderLeituras, value); }
		}

		private bool _HabilitaDecrementar;
		public bool HabilitaDecrementar
		{
			get { return _HabilitaDecrementar; }
			set
			{
				ChangeProperty(ref _HabilitaDecrementar, value);
				// The command's can-execute reads this flag, so it must be re-evaluated or bound
				// buttons keep their old state; the null check covers a set made before the
				// command exists.
				DecrementarCommand?.RaiseCanExecuteChanged();
			}
		}

		private bool _HabilitaIncrementar;
		public bool HabilitaIncrementar
		{
			get { return _HabilitaIncrementar; }
			set
			{
				ChangeProperty(ref _HabilitaIncrementar, value);
				IncrementarCommand?.RaiseCanExecuteChanged();
			}
		}

		private bool _HabilitaSlider;
		public bool HabilitaSlider
		{
			get { return _HabilitaSlider; }
			set { ChangeProperty(ref _HabilitaSlider, value); }
		}

		private string _ValorFormatado;
		public string ValorFormatado
		{
			get { return _ValorFormatado; }
			set { ChangeProperty(ref _ValorFormatado, value); }
		}

        /// <summary>
        /// Upper bound of the slider, whose range runs from 0 to ValorMaximo minus ValorMinimo once
        /// "Ini_" arrives.
        /// </summary>
        private double _ValorMaximoSlider = double.MaxValue;
        public double ValorMaximoSlider
        {
            get { return _ValorMaximoSlider;}
            set { ChangeProperty(ref _ValorMaximoSlider, value); }
        }

        private ObservableCollection<Leitura> _Leituras;
		public ObservableCollection<Leitura> Leituras
		{
			get { return _Leituras; }
			set { ChangeProperty(ref _Leituras, value); }
		}

		/// <summary>
		/// Read by CancelarCommand's can-execute; set from the last field of "Ini_".
		/// </summary>
		private bool BotaoCancelar;

		private AsyncDelegateCommand _IncrementarCommand;
		public AsyncDelegateCommand IncrementarCommand
		{
			get { return _IncrementarCommand; }
			set { ChangeProperty(ref _IncrementarCommand, value); }
		}

		private AsyncDelegateCommand _DecrementarCommand;
		public AsyncDelegateCommand DecrementarCommand
		{
			get { return _DecrementarCommand; }
			set { ChangeProperty(ref _DecrementarCommand, value); }
		}

		private AsyncDelegateCommand _MudarValorSliderCommand;
		public AsyncDelegateCommand MudarValorSliderCommand
		{
			get { return _MudarValorSliderCommand; }
			set { ChangeProperty(ref _MudarValorSliderCommand, value); }
		}

		private int _Valor;
		public int Valor
		{
			get { return _Valor; }
			set
			{
				ChangeProperty(ref _Valor, value);
				// Every change of Valor reformats the display text with Unidade and CasasDecimais,
				// so those must be set before Valor is.
				ValorFormatado = LeiturasHelper.FormataValor(value, Unidade, CasasDecimais, " ");
			}
		}

		private double _ValorSlider;
		public double ValorSlider
		{
			get { return _ValorSlider; }
			set { ChangeProperty(ref _ValorSlider, value); }
		}

		private int Unidade;
		private int CasasDecimais;
		private int Incremento;
		/// <summary>
		/// Last value proposed to the device; it becomes Valor only on "Set_OK".
		/// </summary>
		private int ValorTemporario;
		private int ValorMaximo;
		private int ValorMinimo;

		private DialogoConfirmarPresenter dialogoConfirmarCancelar = null;

		public MudaValorSliderPresenter(Aplicativo Aplicativo) : base(Aplicativo)
		{
			ContinuarCommand = new AsyncDelegateCommand(OnContinuar);
			CancelarCommand = new AsyncDelegateCommand(OnCancelar, () => BotaoCancelar);
            IncrementarCommand = new AsyncDelegateCommand(OnIncrementar, () => HabilitaIncrementar);
            DecrementarCommand = new AsyncDelegateCommand(OnDecrementar, () => HabilitaDecrementar);
            MudarValorSliderCommand = new AsyncDelegateCommand(OnMudarValorSlider);

            Leituras = new ObservableCollection<Leitura>();
            View.Disappearing += View_Disappearing;
		}

		private void View_Disappearing(object sender, EventArgs e)
		{
			Leituras.Clear();
			Valor = 0;
            ValorMaximoSlider = double.MaxValue;
            MostraHeaderLeituras = false;
			Texto = null;
			BotaoCancelar = false;
			Unidade = 0;
			CasasDecimais = 0;
			Incremento = 0;
			ValorTemporario = 0;
			DesabilitaBotoes();
		}

		private Task OnContinuar()
		{

			// The current value goes to the device as 8 hex digits.
			EnviarComando($"{ComandoMudaValorSlider}_Continuar_{Valor.ToHexString(8)}");
			ExibirTelaAguarde();

			return Task.CompletedTask;
		}

		private async Task OnCancelar()
		{
			var servicoStrings = Aplicativo.GetService<IStringsService>();

			string msgCancelar;
			// The confirmation text depends on the group of the adjustment held by
			// EfetuarAjustePresenter; any other group gets the generic adjustment message.
			switch (Aplicativo.GetPresenter<EfetuarAjustePresenter>().Ajuste.Grupo)
			{
				case "ajuste_grupoProcedimentos":
					msgCancelar = "avancado_cancelarProcedimento";
					break;
				case "ajuste_grupoProgramacoes":
					msgCancelar = "avancado_cancelarProgramacao";
					break;
				case "ajuste_grupoTestes":
					msgCancelar = "avancado_cancelarTeste";
					break;
				default:
					msgCancelar = "avancado_cancelarAjuste";
					break;
			}

			dialogoConfirmarCancelar = Aplicativo.GetPresenter<DialogoConfirmarPresenter>();
			// Only a "Sim" answer sends the cancel and shows the waiting screen; any other answer
			// just closes the dialog.
			var resposta = await dialogoConfirmarCancelar.ShowYesNo(servicoStrings.GetString(msgCancelar));

			if (resposta == RespostaDialogoConfirmacao.Sim)
			{
				EnviarComando($"{ComandoMudaValorSlider}_Cancelar");
				ExibirTelaAguarde();
			}

			dialogoConfirmarCancelar = null;
		}

		private Task OnIncrementar()
		{
			// If another change holds the lock, this click is dropped, not queued.
			if (!AsyncLock(MudarValorLockKey)) return Task.CompletedTask;
			try
			{
				// The sum is done in double so a value beyond int range still compares correctly
				// before clamping; e.g. Valor 95, Incremento 10, ValorMaximo 100 gives 105, which
				// is not below 100, so 100 is proposed.
				var valorTemp = Valor + (double)Incremento;
				if (valorTemp < ValorMaximo)
					ValorTemporario = (int)valorTemp;
				else
					ValorTemporario = ValorMaximo;

				EnviarComando($"{ComandoMudaValorSlider}_MudaValor_{ValorTemporario.ToHexString(8)}");
				// The step buttons stay off until the device confirms with "Set_OK".
				DesabilitaBotoes();
			}
			finally
			{
				AsyncRelease(MudarValorLockKey);
			}

			return Task.CompletedTask;
		}

		private Task OnDecrementar()
		{
			if (!AsyncLock(MudarValorLockKey)) return Task.CompletedTask;
			try
			{
				// Mirror of the increment: Valor 3, Incremento 5, ValorMinimo 0 gives -2, which is
				// not above 0, so 0 is proposed.
				var valorTemp = Valor - (double)Incremento;
				if (valorTemp > ValorMinimo)
					ValorTemporario = (int)valorTemp;
				else
					ValorTemporario = ValorMinimo;

				EnviarComando($"{ComandoMudaValorSlider}_MudaValor_{ValorTemporario.ToHexString(8)}");
				DesabilitaBotoes();
			}
			finally
			{
				AsyncRelease(MudarValorLockKey);
			}

			return Task.CompletedTask;
		}

		private Task OnMudarValorSlider()
		{
			if (!AsyncLock(MudarValorLockKey)) return Task.CompletedTask;
			try
			{
				// Valor follows the slider at once, before the device confirms. A command is sent
				// only when the value differs from the last proposal and lies in range; e.g.
				// ValorMinimo 20 and slider 15.7 give (int)35.7 = 35.
				this.Valor = this.DesconverterValor(this.ValorSlider);

				if (this.Valor != ValorTemporario && this.Valor >= ValorMinimo && this.Valor <= ValorMaximo)
				{
					ValorTemporario = this.Valor;
					EnviarComando($"{ComandoMudaValorSlider}_MudaValor_{ValorTemporario.ToHexString(8)}");
					DesabilitaBotoes();
				}
			}
			finally
			{
				AsyncRelease(MudarValorLockKey);
			}

			return Task.CompletedTask;
		}

		private void DesabilitaBotoes()
		{
			HabilitaDecrementar = false;
			HabilitaIncrementar = false;
			HabilitaSlider = true;
		}

		private void HabilitaBotoes()
		{
			// Each button is enabled only when Valor is strictly inside the bound on its side.
			// Flags are never cleared here, so this relies on DesabilitaBotoes having run first,
			// as it does after each sent change and on disappearing.
			if (Valor > ValorMinimo)
				HabilitaDecrementar = true;

			if (Valor < ValorMaximo)
				HabilitaIncrementar = true;

			HabilitaSlider = false;
		}

		/// <summary>
		/// Dispatches on the prefix of Argumentos; a message matching no prefix is ignored.
		/// </summary>
		public override void ProcessarComando(string Comando, string Argumentos)
		{
			if (Argumentos.StartsWith("Ini_"))
			{
				Leituras.Clear();
				MostraHeaderLeituras = false;

				// "Ini_" fields by position, all hex: 1 text id, 2 unit, 3 decimals, 4 minimum, 5
				// maximum, 6 step, 7 initial value, 8 cancel flag.
				var param = Argumentos.Split('_');

				Texto = Dados.Instance.Prefixo + "textos_" + Convert.ToInt32(param[1], 16);
				Unidade = Convert.ToInt32(param[2], 16);
				CasasDecimais = Convert.ToInt32(param[3], 16);

                ValorMaximo = Convert.ToInt32(param[5], 16);
                ValorMinimo = Convert.ToInt32(param[4], 16);
                // e.g. minimum 0x0A (10) and maximum 0x64 (100) give a slider range of 0 to 90.
                ValorMaximoSlider = Convert.ToDouble(Convert.ToInt32(param[5], 16)) - Convert.ToDouble(Convert.ToInt32(param[4], 16));

                // The initial value is both the current value and the last proposal, so leaving
                // the slider on it sends nothing.
                var valor = ValorTemporario = Convert.ToInt32(param[7], 16);
				Valor = valor;
				// Order matters: ValorMinimo must already be set for the slider offset to be
				// right.
				this.ValorSlider = this.ConverterValor(this.Valor);
                
                this.Incremento = Convert.ToInt32(param[6], 16);

				// Any nonzero hex value allows cancelling.
				BotaoCancelar = Convert.ToBoolean(Convert.ToInt32(param[8], 16));

				HabilitaBotoes();
				ShowView();
			}
			else if (Argumentos.StartsWith("Lt_"))
			{
				MostraHeaderLeituras = true;
				// A reading whose Identificador is already listed only has its Valor updated in
				// place, keeping its position; new readings are appended.
				var leit = Leitura.Parse(Argumentos.Substring(3));
				if (!Leituras.Any(l => l.Identificador == leit.Identificador))
				{
					Leituras.Add(leit);
				}
				else
				{
					for (int i = 0; i < Leituras.Count; i++)
					{
						if (Leituras[i].Identificador == leit.Identificador)
						{
							Leituras[i].Valor = leit.Valor;
							break;
						}
					}
				}
			}
			else if (Argumentos.Equals("Set_OK"))
			{
				// The device accepted the proposal, so it becomes the current value and the slider
				// and buttons follow it.
				Valor = ValorTemporario;
				this.ValorSlider = this.ConverterValor(this.Valor);
				HabilitaBotoes();
			}
		}

		private double ConverterValor(int valor)
		{
			// Value to slider offset; e.g. ValorMinimo 10 and value 25 give 15.
			return valor - (this.ValorMinimo);
		}

		private int DesconverterValor(double valorSlider)
		{
			// Slider offset back to a value; the cast truncates toward zero.
			return (int)(valorSlider + this.ValorMinimo);
		}
	}
}
