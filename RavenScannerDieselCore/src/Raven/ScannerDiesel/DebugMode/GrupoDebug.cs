using System.Collections.Generic;

namespace Raven.ScannerDiesel.DebugMode
{
    /// <summary>
    /// A group of the kernel enumeration file: its name and the id ranges it holds, each a pair of
    /// inclusive bounds.
    /// </summary>
    public class GrupoDebug
    {
        public string Nome { get; }
        public List<int[]> Ranges { get; } = new List<int[]>();

        public GrupoDebug(string Nome)
        {
            this.Nome = Nome;
        }
    }
}
