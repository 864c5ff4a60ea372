// Stand-in for the Android.Bluetooth types the app calls: an adapter that is on and finds no device.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;

namespace Android.Bluetooth
{
    public enum State { Off = 10, TurningOn = 11, On = 12, TurningOff = 13 }
    public enum Bond { None = 10, Bonding = 11, Bonded = 12 }

    public class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionStateChanged = "android.bluetooth.adapter.action.STATE_CHANGED";
        public const string ActionDiscoveryStarted = "android.bluetooth.adapter.action.DISCOVERY_STARTED";
        public const string ActionDiscoveryFinished = "android.bluetooth.adapter.action.DISCOVERY_FINISHED";
        public const string ExtraState = "android.bluetooth.adapter.extra.STATE";

        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

        /// <summary>
        /// Always true in this stub; on Android it is false while Bluetooth is off.
        /// </summary>
        public bool IsEnabled => true;
        public bool IsDiscovering { get; private set; }
        public ICollection<BluetoothDevice> BondedDevices => new List<BluetoothDevice>();

        public bool Enable() => true;

        /// <summary>Discovery here finds no device: it reports its start, and its end shortly after.</summary>
        public bool StartDiscovery()
        {
            IsDiscovering = true;
            Broadcast(ActionDiscoveryStarted);
            System.Threading.Tasks.Task.Delay(500).ContinueWith(_ => CancelDiscovery());
            return true;
        }

        public bool CancelDiscovery()
        {
            if (IsDiscovering)
            {
                IsDiscovering = false;
                Broadcast(ActionDiscoveryFinished);
            }
            return true;
        }

        static void Broadcast(string action)
        {
            var context = Android.App.Application.Context;
            if (context == null) return;
            var looper = Android.OS.Looper.MainLooper;
            if (looper == null || looper.IsCurrentThread)
                context.SendBroadcast(new Intent(action));
            else
                looper.Post(() => context.SendBroadcast(new Intent(action)));
        }

        /// <summary>
        /// The address is not checked here, unlike Android, which throws IllegalArgumentException
        /// for a malformed one. The device also has no name.
        /// </summary>
        public BluetoothDevice GetRemoteDevice(string address) => new BluetoothDevice(address, null, Bond.None);
    }

    public class BluetoothDevice : Java.Lang.Object, Android.OS.IParcelable
    {
        public const string ActionFound = "android.bluetooth.device.action.FOUND";
        public const string ActionUuid = "android.bluetooth.device.action.UUID";
        public const string ActionAclConnected = "android.bluetooth.device.action.ACL_CONNECTED";
        public const string ActionAclDisconnected = "android.bluetooth.device.action.ACL_DISCONNECTED";
        public const string ActionBondStateChanged = "android.bluetooth.device.action.BOND_STATE_CHANGED";
        public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";
        public const string ExtraUuid = "android.bluetooth.device.extra.UUID";

        public BluetoothDevice(string address, string name, Bond bondState)
        {
            Address = address;
            Name = name;
            BondState = bondState;
        }

        public string Address { get; }
        public string Name { get; }
        public Bond BondState { get; private set; }

        /// <summary>No device answers here, so bonding cannot start.</summary>
        public bool CreateBond() => false;

        public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid) => new BluetoothSocket(this);
    }

    public class BluetoothSocket : Java.Lang.Object
    {
        internal BluetoothSocket(BluetoothDevice device) { RemoteDevice = device; }

        public BluetoothDevice RemoteDevice { get; }
        public bool IsConnected => false;
        /// <summary>
        /// Reads here end at once with no data and writes are dropped, whereas Android socket
        /// streams block until bytes arrive.
        /// </summary>
        public Stream InputStream => Stream.Null;
        public Stream OutputStream => Stream.Null;

        /// <summary>No device is in range here.</summary>
        public void Connect() => throw new Java.IO.IOException("read failed, socket might closed or timeout");

        public void Close() { }
    }
}
