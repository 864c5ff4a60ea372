/*
 * Base for the custom adjustment screens: each receives device messages through ProcessarComando,
 * is hosted inside the view of EfetuarAjustePresenter, and replies as Ajuste Bluetooth commands
 * through EnviarComando. The screens here set ContinuarCommand and CancelarCommand in their
 * constructors.
 */
using Raven.ScannerDiesel.Core.Helpers;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas;

namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.TelasPersonalizadas
{
	public abstract class TelaBasePresenter<TView> : BaseXFSubViewPresenter<TView>, IContinuarHandler, ICancelarHandler, ITelaBasePresenter
		where TView : class, IXFSubView
	{
		/// <summary>
		/// Separates the fields of a screen's message, as in "Ini_00EE_0001".
		/// </summary>
		protected const char SEPARADOR_ARGUMENTOS = '_';

		public abstract void ProcessarComando(string Comando, string Argumentos);

		protected override ISubViewHost Host
		{
			get
			{
				// The host is looked up on each access, not cached.
				return Aplicativo.GetPresenter<EfetuarAjustePresenter>().View;
			}
		}
		public AsyncDelegateCommand ContinuarCommand { get; protected set; }
		public AsyncDelegateCommand CancelarCommand { get; protected set; }
		protected BluetoothService BT { get; private set; }

		public TelaBasePresenter(Aplicativo Aplicativo) : base(Aplicativo)
		{
			// The Bluetooth service is fetched once, at construction.
			BT = Aplicativo.GetService<BluetoothService>();
		}

		protected void EnviarComando(string Parametros)
		{
			BT.EnviarComando(ComandosBluetooth.Ajuste, Parametros);
		}
		protected void ExibirTelaAguarde()
		{
			// Screens call this after sending a reply, to wait for the device's next message.
			Aplicativo.GetPresenter<MessagePresenter>().ShowAguarde();
		}
	}
}
