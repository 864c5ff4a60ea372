/*
 * Immutable description of a discovered scanner: its serial number, its Bluetooth address and
 * whether it was paired when found.
 */
using Raven.ScannerDiesel.Core.Services;

namespace Scanner3.Droid.Services.Bluetooth
{
    public class Scanner : IScanner
    {
        public int Serial { get; private set; }
        public string Address { get; private set; }
        public bool Pareado { get; private set; }


        public Scanner(int Serial, string Address, bool Pareado)
        {
            this.Serial = Serial;
            this.Address = Address;
            this.Pareado = Pareado;
        }
    }
}
