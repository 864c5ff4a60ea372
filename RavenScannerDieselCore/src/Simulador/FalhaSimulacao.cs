/*
 * Holds one simulated fault code with its type and optional symptom, and formats it as one
 * tilde-terminated list entry.
 */
using static Raven.ScannerDiesel.Core.Kernel.Dados;

namespace Raven.ScannerDiesel.Core.Simulador
{
    public class FalhaSimulacao
    {
        public string Codigo
        {
            get; private set;
        }

        public string Sintoma
        {
            get; private set;
        }

        public TipoFalha Tipo
        {
            get; private set;
        }
        public FalhaSimulacao(string Codigo, string Sintoma, TipoFalha Tipo) : this(Codigo, Tipo)
        {
            this.Sintoma = Sintoma;
        }

        public FalhaSimulacao(string Codigo, TipoFalha Tipo)
        {
            this.Codigo = Codigo;
            this.Tipo = Tipo;
        }

        public override string ToString()
        {
            // Tipo's numeric value through ToHexString(2), a hash and the code, then a hash and
            // the symptom only when Sintoma is not null. The two-argument constructor leaves it
            // null, while an empty symptom still adds the hash.
            return ((int)this.Tipo).ToHexString(2) + "#" + this.Codigo + (this.Sintoma != null ? "#" + this.Sintoma : "") + "~";
        }

    }
}
