/*
 * Follows the ACL connection state of one Bluetooth device, chosen by address at construction.
 * OnReceive compares each broadcast's device address with the stored one and updates Conectado.
 * Conectado raises ConnectionChanged only when the value actually changes.
 */
using System;

using Android;
using Android.Bluetooth;
using Android.Content;
using Android.OS;

namespace Scanner3.Droid.Services.Bluetooth
{
    public class ConnectionBroadcastReceiver : BroadcastReceiver
    {
        public delegate void ConnectionChangedDelegate(bool Conectado);
        public event ConnectionChangedDelegate ConnectionChanged;

        readonly string deviceAddress;
        /// <summary>
        /// Starts false, so the first matching disconnect broadcast raises no event; the first
        /// connect raises ConnectionChanged(true).
        /// </summary>
        bool conectado = false;


        public ConnectionBroadcastReceiver(string DeviceAddress)
        { this.deviceAddress = DeviceAddress; }


        public bool Conectado
        {
            get { return this.conectado; }
            // Repeated connect or disconnect broadcasts for the same device leave the value
            // unchanged, so they raise no duplicate notifications.
            private set {
                if (this.conectado != value)
                {
                    this.conectado = value;
                    this.ConnectionChanged?.Invoke(value);
                }
            }
        }


        public override void OnReceive(Context context, Intent intent)
        {
            switch (intent.Action)
            {
                case BluetoothDevice.ActionAclConnected:
                    {
                        BluetoothDevice device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                        // Broadcasts for other devices, or with no device extra, are ignored by
                        // exact string comparison of the address.
                        if (device != null && device.Address == this.deviceAddress)
                        {
                            this.Conectado = true;
                        }
                        break;
                    }
                case BluetoothDevice.ActionAclDisconnected:
                    {
                        BluetoothDevice device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                        if (device != null && device.Address == this.deviceAddress)
                        {
                            this.Conectado = false;
                        }
                        break;
                    }
                default:
                    break;
            }
        }
    }
}
