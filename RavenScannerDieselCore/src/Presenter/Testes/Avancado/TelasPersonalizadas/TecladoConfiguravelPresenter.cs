/*
 * Shows a keyboard for entering a code of fixed length and sends the typed code back to the
 * device. "Cfg" sets the title, required length, alphabet and allowed characters, which are the
 * sent list narrowed to the alphabet's set, then clears the code and shows the view. A later
 * "Ini_" message can prefill the code. On continue the code must have exactly Tamanho characters,
 * all of them allowed; otherwise an OK dialog explains the problem and nothing is sent.
 */
using System;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.Telas;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas;
using System.Threading.Tasks;
using System.Text;

namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas
{
	using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;
	[ComandoAjuste(ComandoTecladoConfiguravel)]
	public class TecladoConfiguravelPresenter : TelaBasePresenter<ITecladoConfiguravelView>
	{
		private const string ComandoTecladoConfiguravel = "[TecladoConfiguravel]";

		private string _Texto;
		public string Texto
		{
			get { return _Texto; }
			set { ChangeProperty(ref _Texto, value); }
		}

		private int _Tamanho;
		public int Tamanho
		{
			get { return _Tamanho; }
			set { ChangeProperty(ref _Tamanho, value); }
		}

		private AlfabetoTeclado _AlfabetoTeclado;
		public AlfabetoTeclado AlfabetoTeclado
		{
			get { return _AlfabetoTeclado; }
			set { ChangeProperty(ref _AlfabetoTeclado, value); }
		}

		private string _Codigo;
		public string Codigo
		{
			get { return _Codigo; }
			set { ChangeProperty(ref _Codigo, value); }
		}

		private string _CaracteresPermitidos;
		public string CaracteresPermitidos
		{
			get { return _CaracteresPermitidos; }
			set { ChangeProperty(ref _CaracteresPermitidos, value); }
		}

		private bool _BotaoCancelar;
		public bool BotaoCancelar
		{
			get { return _BotaoCancelar; }
			set { ChangeProperty(ref _BotaoCancelar, value); }
		}

		private DialogoConfirmarPresenter dialogoConfirmarCancelar = null;

		public TecladoConfiguravelPresenter(Aplicativo Aplicativo) : base(Aplicativo)
		{
			ContinuarCommand = new AsyncDelegateCommand(OnContinuar);
			CancelarCommand = new AsyncDelegateCommand(OnCancelar, () => BotaoCancelar);
		}

		private async Task OnCancelar()
		{
			var servicoStrings = Aplicativo.GetService<IStringsService>();

			string msgCancelar;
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
			var resposta = await dialogoConfirmarCancelar.ShowYesNo(servicoStrings.GetString(msgCancelar));

			if (resposta == RespostaDialogoConfirmacao.Sim)
			{
				EnviarComando($"{ComandoTecladoConfiguravel}_Cancelar");
				ExibirTelaAguarde();
			}

			dialogoConfirmarCancelar = null;
		}

		private Task OnContinuar()
		{
			// Filtering and comparing with the original finds any character that isn't allowed;
			// e.g. allowed "0123456789" and Codigo "12A4" give "124", which differs, so the code
			// is invalid.
			var codigo = FiltrarCaracteres(Codigo, CaracteresPermitidos);

			var servicoStrings = Aplicativo.GetService<IStringsService>();
			// Length is checked first, so a code that is too short or long gets the length message
			// even if it also holds bad characters.
			if (Codigo.Length != Tamanho)
			{
				Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(servicoStrings.GetString("avancado_tamanhoCodigo", Tamanho));
			}
			else if (codigo != Codigo)
			{
				Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(servicoStrings.GetString("dialogoInformarCodigo_codigoInvalido"));
			}
			else
			{
				// The code is sent as typed, not hex-encoded.
				EnviarComando($"{ComandoTecladoConfiguravel}_Continuar_{Codigo}");
				ExibirTelaAguarde();
			}
			return Task.CompletedTask;
		}

		public override void ProcessarComando(string Comando, string Argumentos)
		{
			if (Argumentos.StartsWith("Cfg"))
			{
				var param = Argumentos.Split('_');

				Texto = Dados.Instance.Prefixo + "textos_" + Convert.ToInt32(param[1], 16);
				Tamanho = Convert.ToInt32(param[2], 16);
				// An alphabet value outside the four cases below leaves the set empty, so every
				// non-empty code then fails the character check.
				AlfabetoTeclado = (AlfabetoTeclado)Convert.ToInt32(param[3], 16);

				var caracteresPermitidosTeclado = string.Empty;
				switch (AlfabetoTeclado)
				{
					case AlfabetoTeclado.Decimal:
						caracteresPermitidosTeclado = "0123456789";
						break;
					case AlfabetoTeclado.Hexadecimal:
						caracteresPermitidosTeclado = "0123456789ABCDEF";
						break;
					case AlfabetoTeclado.AlfaNumerico:
						caracteresPermitidosTeclado = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
						break;
					case AlfabetoTeclado.Especifico16:
						caracteresPermitidosTeclado = "12345678ABCDEFGHIKLMNOPRSTUVWXYZ";
						break;
				}

				// Keeps the device's list in its order, with repeats, dropping characters outside
				// the alphabet's set.
				CaracteresPermitidos = FiltrarCaracteres(param[4], caracteresPermitidosTeclado);

				BotaoCancelar = Convert.ToBoolean(Convert.ToInt32(param[5], 16));

				View.MostrarTeclado(AlfabetoTeclado, CaracteresPermitidos);
				Codigo = string.Empty;
				ShowView();
			}
			else if (Argumentos.StartsWith("Ini_"))
			{
				// Everything after "Ini_" becomes the code without splitting, so it may contain
				// '_'; it is only checked on continue.
				Codigo = Argumentos.Substring(4);
			}
		}
		/// <summary>
		/// Keeps the characters of s found in caracteresPermitidos, in order; matching is by exact
		/// character, so "a" is not in the hex set.
		/// </summary>
		private string FiltrarCaracteres(string s, string caracteresPermitidos)
		{
			StringBuilder sbr = new StringBuilder();
			foreach (char c in s)
			{
				if (caracteresPermitidos.Contains(c))
					sbr.Append(c);
			}
			return sbr.ToString();
		}
	}
}
