/*
 * Relays Bluetooth changes as events, with the given BluetoothService as sender and empty args.
 * Each Raise method does nothing when the event has no handlers.
 */
namespace Raven.ScannerDiesel.Core.Services {
    using System;


    [ServiceMapping(typeof(BluetoothEventsService))]
    public class BluetoothEventsService : IService {

        public event EventHandler InformacoesScannerChanged;
        public event EventHandler ModoOperacaoChanged;
        private event EventHandler ConnectionChanged;

        public void RaiseConnectonChanged(BluetoothService btService) {
            this.ConnectionChanged?.Invoke(btService, EventArgs.Empty);
        }

        public void RaiseInformacoesScannerChanged(BluetoothService btService) {
            this.InformacoesScannerChanged?.Invoke(btService, EventArgs.Empty);
        }

        public void RaiseModoOperacaoChanged(BluetoothService btService) {
            // Only this event is posted to the UI thread; the other two run their handlers on the
            // caller's thread.
            Aplicativo.Instance.RunOnUIThread(() => {
                this.ModoOperacaoChanged?.Invoke(btService, EventArgs.Empty);
            });
        }
    }
}
