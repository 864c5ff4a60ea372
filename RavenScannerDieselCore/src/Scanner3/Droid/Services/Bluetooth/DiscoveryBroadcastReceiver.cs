/*
 * Gathers the results of one Bluetooth discovery run. Each ActionFound broadcast whose device name
 * matches the scanner pattern adds a Scanner to the list. ActionDiscoveryFinished completes Task,
 * so callers can await the end of the search and then read Scanners. Other actions are only
 * logged.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Android;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Raven.ScannerDiesel.Core.Services;

namespace Scanner3.Droid.Services.Bluetooth
{
    public class DiscoveryBroadcastReceiver : BroadcastReceiver
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(DiscoveryBroadcastReceiver).FullName);
        /// <summary>
        /// Whole-name match with a 5 or 6 digit serial; for example, "Raven Scanner 012345" gives
        /// serial 12345 after int.Parse, and "Raven Scanner 1234" does not match.
        /// </summary>
        private static readonly Regex ScannerNameRegex = new Regex("^Raven Scanner (?<serial>\\d{5,6})$", RegexOptions.Compiled);

        /// <summary>
        /// Entries are appended in discovery order. A device reported twice is added twice, because
        /// nothing here checks for an existing address.
        /// </summary>
        private readonly List<IScanner> internalScanners = new List<IScanner>();
        /// <summary>
        /// Read-only view over internalScanners, so callers see later additions without being able
        /// to change the list.
        /// </summary>
        public ReadOnlyCollection<IScanner> Scanners { get; private set; }

        public Task Task
        {
            get { return this.completionSource.Task; }
        }

        /// <summary>
        /// Completed once; TrySetResult makes later finish broadcasts harmless, so a new receiver
        /// is needed to await another run.
        /// </summary>
        private TaskCompletionSource<object> completionSource = new TaskCompletionSource<object>();


        public DiscoveryBroadcastReceiver()
        {
            Scanners = internalScanners.AsReadOnly();
        }

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action == BluetoothDevice.ActionFound)
            {
                var bluetoothDevice = intent.GetParcelableExtra(BluetoothDevice.ExtraDevice) as BluetoothDevice;
                // A missing device extra is logged with empty name and address, not rejected.
                logger.Debug("Encontrou um dispositivo: '{0}' ({1})", bluetoothDevice != null ? bluetoothDevice.Name : "", bluetoothDevice != null ? bluetoothDevice.Address : "");

                // Devices without a name are skipped before the regex runs.
                if (bluetoothDevice?.Name != null)
                {
                    var match = ScannerNameRegex.Match(bluetoothDevice.Name);
                    if (match.Success)
                    {
                        int serial = int.Parse(match.Groups["serial"].Value);
                        // Pareado records whether the device was already bonded at the moment it
                        // was found.
                        this.internalScanners.Add(new Scanner(serial, bluetoothDevice.Address, bluetoothDevice.BondState == Bond.Bonded));
                    }
                }

            }

                        
            else if (intent.Action == BluetoothAdapter.ActionDiscoveryStarted)
            {
                logger.Debug("Iniciou a busca por bluetooth");
            }

            else if (intent.Action == BluetoothAdapter.ActionDiscoveryFinished)
            {
                logger.Debug("Finalizou a busca por bluetooth");
                // Completing with null signals only that the search ended; the results live in
                // Scanners.
                this.completionSource.TrySetResult(null);
            }
                
            else if (intent.Action == BluetoothDevice.ActionUuid)
            {
                logger.Debug("UUID Recebido");
                var device = intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                var uuidExtra = intent.GetParcelableArrayExtra(BluetoothDevice.ExtraUuid);

                // The null check in the condition makes a missing UUID extra run zero iterations.
                for (int i = 0; uuidExtra != null && i < uuidExtra.Length; i++)
                {
                    var uuid = uuidExtra[i];
                    logger.Debug(uuid);
                }
            }
                


        }


    }
}
