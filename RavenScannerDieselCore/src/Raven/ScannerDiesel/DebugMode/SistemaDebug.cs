namespace Raven.ScannerDiesel.DebugMode
{
    /// <summary>
    /// A system of the kernel enumeration file: its enum name and the code sent in Sistema_Set.
    /// </summary>
    public class SistemaDebug
    {
        public string Nome { get; }
        public string Codigo { get; }

        public SistemaDebug(string Nome, string Codigo)
        {
            this.Nome = Nome;
            this.Codigo = Codigo;
        }
    }
}
