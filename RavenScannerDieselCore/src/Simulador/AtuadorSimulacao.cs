/*
 * Holds an actuator's id and mode, settable only through the constructor, so each entry keeps the
 * same serialized text.
 */
using static Raven.ScannerDiesel.Core.Kernel.Dados;

namespace Raven.ScannerDiesel.Core.Simulador
{
    /// <summary>
    /// Simulated actuator entry, serialized as id (4 hex) + mode (2 hex) + "~".
    /// </summary>
    public class AtuadorSimulacao
    {

        public int Identificador
        {
            get; private set;
        }

        public int Modo
        {
            get; private set;
        }

        public AtuadorSimulacao(int Identificador, int Modo)
        {
            this.Identificador = Identificador;
            this.Modo = Modo;
        }

        public override string ToString()
        {
            // E.g. Identificador 5 and Modo 1 give "000501~" if ToHexString zero-pads.
            return this.Identificador.ToHexString(4) + this.Modo.ToHexString(2) + "~";
        }
    }
}
