using System;
using Raven.ScannerDiesel.Core.Services;

namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// The scanner's firmware version as the Versao reply gives it: six two-digit hex fields,
    /// major, minor, revision, hardware, board and bootloader (e.g. "010203011305").
    /// </summary>
    public class FirmwareVersion
    {
        /// <summary>
        /// Set after each connect: bootloader versions below 5 are the legacy hardware.
        /// </summary>
        public static bool HardwareLegado { get; set; }

        /// <summary>
        /// The firmware version this app requires; any other makes the app ask for an update.
        /// </summary>
        public static FirmwareVersion VersaoRequerida { get; } = new FirmwareVersion(3, 2, 0, 1, 0x13, 5);

        /// <summary>
        /// The version the simulator reports: the required one, so it needs no update.
        /// </summary>
        public static FirmwareVersion VersaoSimulador => VersaoRequerida;

        /// <summary>
        /// The release of the system firmware images this app carries, shown in the system
        /// information screen.
        /// </summary>
        public static string AtualizacaoSistemas { get; set; } = "";

        public int Maior { get; }
        public int Menor { get; }
        public int Revisao { get; }
        public int Hardware { get; }
        public int Placa { get; }
        public int Bootloader { get; }

        /// <summary>
        /// Bootloaders from 6 on enter bootloader mode only through the challenge handshake.
        /// </summary>
        public bool RequerBootloaderSync => Bootloader >= 6;

        /// <summary>
        /// The parameter of the plain Bootloader command; bootloaders before 5 take none.
        /// </summary>
        public string VersaoModoBootloader => Bootloader >= 5 ? Maior.ToHexString(2) + Menor.ToHexString(2) + Revisao.ToHexString(2) : null;

        public FirmwareVersion(int Maior, int Menor, int Revisao, int Hardware, int Placa, int Bootloader)
        {
            this.Maior = Maior;
            this.Menor = Menor;
            this.Revisao = Revisao;
            this.Hardware = Hardware;
            this.Placa = Placa;
            this.Bootloader = Bootloader;
        }

        public static FirmwareVersion Parse(string Versao)
        {
            if (Versao == null || Versao.Length < 12)
                throw new FormatException("Versão inválida: " + Versao);

            Func<int, int> campo = i => Convert.ToInt32(Versao.Substring(i * 2, 2), 16);
            return new FirmwareVersion(campo(0), campo(1), campo(2), campo(3), campo(4), campo(5));
        }

        public override string ToString() => $"{Maior}.{Menor}.{Revisao}";

        /// <summary>
        /// The version as shown on screen; it has no translatable part.
        /// </summary>
        public string ToString(IStringsService Strings) => ToString();

        public override bool Equals(object obj) => obj is FirmwareVersion v && v.Maior == Maior && v.Menor == Menor && v.Revisao == Revisao;

        public override int GetHashCode() => (Maior << 16) | (Menor << 8) | Revisao;

        public static bool operator ==(FirmwareVersion a, FirmwareVersion b) => a is null ? b is null : a.Equals(b);

        public static bool operator !=(FirmwareVersion a, FirmwareVersion b) => !(a == b);
    }
}
