namespace Raven.ScannerDiesel.Core.Model
{
    /// <summary>
    /// Representa um bloco no código de liberação da ferramenta.
    /// </summary>
    public class Bloco
    {
        /// <summary>
        /// Obtém o número do bloco.
        /// </summary>
        public int Numero { get; private set; }
        /// <summary>
        /// Obtém um valor indicando se o bloco encontra-se liberado.
        /// </summary>
        public bool Liberado { get; private set; }

        /// <summary>
        /// Inicializa uma nova instância da classe <see cref="Bloco"/>.
        /// </summary>
        /// <param name="Numero">O número do bloco.</param>
        /// <param name="Liberado">Um valor indicando se o bloco está liberado.</param>
        public Bloco(int Numero, bool Liberado)
        {
            // Both values are set only here and cannot be changed afterwards.
            this.Numero = Numero;
            this.Liberado = Liberado;
        }
    }
}
