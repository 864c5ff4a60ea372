/*
 * Holds the status bar's state: the version, read once at construction, plus the Bluetooth
 * connection flag and the device serial, refreshed on each operating-mode change the Bluetooth
 * events service raises. Every property setter goes through the base presenter's ChangeProperty.
 */
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using System;

namespace Raven.ScannerDiesel.Core.Presenter
{
    public class BarraDeStatusPresenter : BaseXFPresenter<IBarraDeStatusView>
    {
        string _Versao;
        bool _BluetoothConectado;
        string _Serial;
        bool _AvisoAtualizacao;

        public string Versao
        {
            get { return _Versao; }
            set { ChangeProperty(ref _Versao, value); }
        }
        public bool BluetoothConectado
        {
            get { return _BluetoothConectado; }
            set { ChangeProperty(ref _BluetoothConectado, value); }
        }
        public string Serial
        {
            get { return _Serial; }
            set { ChangeProperty(ref _Serial, value); }
        }
        public bool AvisoAtualizacao
        {
            get { return _AvisoAtualizacao; }
            set { ChangeProperty(ref _AvisoAtualizacao, value); }
        }

        public BarraDeStatusPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            // Until the first mode change arrives, BluetoothConectado stays false and Serial stays
            // null.
            Aplicativo.GetService<BluetoothEventsService>().ModoOperacaoChanged += Bluetooth_ModoOperacaoChanged;
            // Reads the version of the assembly that declares Aplicativo.
            Versao = typeof(Aplicativo).Assembly.GetName().Version.ToString();
        }

        void Bluetooth_ModoOperacaoChanged(object sender, EventArgs e)
        {
            // The cast expects the event's sender to be a BluetoothService; any other sender
            // throws InvalidCastException.
            BluetoothService Bluetooth = (BluetoothService)sender;
            BluetoothConectado = Bluetooth.ModoNormalOuBootloader;
            // The serial is shown only in Normal mode; any other mode clears it to an empty
            // string.
            if (Bluetooth.ModoOperacao == ModoOperacao.Normal)
            {
                Serial = Bluetooth.Serial;
            }
            else
            {
                Serial = "";
            }
        }
    }
}
