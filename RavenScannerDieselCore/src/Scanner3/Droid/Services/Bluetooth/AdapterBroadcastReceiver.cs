/*
 * Listens for Bluetooth adapter state broadcasts and raises BluetoothAdapterTurnedOn each time the
 * reported state is On.
 */
using System;

using Android;
using Android.Bluetooth;
using Android.Content;
using Android.OS;

namespace Scanner3.Droid.Services.Bluetooth
{
    class AdapterBroadcastReceiver: BroadcastReceiver
    {
        public event EventHandler BluetoothAdapterTurnedOn;
        public override void OnReceive(Context context, Intent intent)
        {
            if(intent.Action == BluetoothAdapter.ActionStateChanged)
            {
                // A missing state extra yields -1, so that broadcast raises no event.
                var state = intent.GetIntExtra(BluetoothAdapter.ExtraState, -1);
                if(state.Equals((int) State.On))
                {
                    this.BluetoothAdapterTurnedOn?.Invoke(this, EventArgs.Empty);
                    
                }
            }
        }
    }
}
