/*
 * Keeps the text of a connecting message dialog in step with the Bluetooth protocol's
 * firewall-unlock mode. The constructor subscribes to the protocol's mode-change events. Show sets
 * the text from the current mode before opening the view, and the firewall handler picks the text
 * again whenever that mode changes afterwards.
 */
namespace Raven.ScannerDiesel.Core.Presenter.Conectar
{
    using System;
    using Raven.ScannerDiesel.Core;
    using Raven.ScannerDiesel.Core.Services;
    using Raven.ScannerDiesel.Core.ViewsXF.Conectar;
    using System.Threading.Tasks;

    public class DialogoMensagemConectandoPresenter : BaseXFDialogPresenter<IDialogoMensagemConectandoView>
	{
		private string _TextoConectando;
		public string TextoConectando
		{
			get => _TextoConectando;
			// Goes through ChangeProperty so that a view bound to this text is notified each time
			// the handler or Show replaces it.
			set => ChangeProperty(ref _TextoConectando, value, nameof(TextoConectando));
		}
		
		public DialogoMensagemConectandoPresenter(Aplicativo Aplicativo)
			: base(Aplicativo)
		{
			var BluetoothService = Aplicativo.GetService<BluetoothService>();
			// Subscribed for the presenter's whole life; the handlers look the service up again
			// through Aplicativo instead of keeping this reference.
			BluetoothService.Protocolo.ModoDesbloqueiFirewallAlterado += Protocolo_ModoDesbloqueiFirewallAlterado;
			BluetoothService.Protocolo.ModoLoginStellantisAlterado += Protocolo_ModoLoginStellantisAlterado;
		}

		private void Protocolo_ModoLoginStellantisAlterado(object sender, EventArgs e)
		{
			var BluetoothService = this.Aplicativo.GetService<BluetoothService>();
			var Stellantis = BluetoothService.Protocolo.ModoLoginStellantis;
		}

		private void Protocolo_ModoDesbloqueiFirewallAlterado(object sender, EventArgs e)
		{
			var StringsService = this.Aplicativo.GetService<IStringsService>();	
			var BluetoothService = this.Aplicativo.GetService<BluetoothService>();
			// A true ModoDesbloqueioFirewall selects the firewall-unlocking string key, and false
			// selects the starting-communication key.
			TextoConectando = StringsService.GetString(BluetoothService.Protocolo.ModoDesbloqueioFirewall ? "dialogoMensagemConectando_desbloqueandoFirewall" : "dialogoMensagemConectando_iniciandoComunicacao");
		}

		public Task Show()
		{
			var StringsService = this.Aplicativo.GetService<IStringsService>();
			var BluetoothService = this.Aplicativo.GetService<BluetoothService>();
			TextoConectando = StringsService.GetString(BluetoothService.Protocolo.ModoDesbloqueioFirewall ? "dialogoMensagemConectando_desbloqueandoFirewall" : "dialogoMensagemConectando_iniciandoComunicacao");
			return this.ShowView(false);
		}

		public Task Close()
		{
			return this.CloseView();
		}
	}
}
