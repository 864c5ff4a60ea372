using System.Collections.Generic;

namespace Raven.ScannerDiesel.Core.Model
{
    /// <summary>
    /// Holds one freeze frame's readings, its log text and the adjustment status. TemGrupos starts
    /// as false until the groups are known to hold data.
    /// </summary>
    public class DadosFreezeFrame
    {
        /// <summary>
        /// Obtém ou define um valor indicando se os grupos que acompanham esta instância possuem dados.
        /// </summary>
        public bool TemGrupos { get; set; }
        /// <summary>
        /// Obtém ou define a coleção de leituras que acompanham esta instância.
        /// </summary>
        public IList<object> Leituras { get; set; }
        /// <summary>
        /// Obtém ou define os dados de log deste freeze frame.
        /// </summary>
        public string DadosLog { get; set; }
        /// <summary>
        /// Obtém ou define o estado de ajustes.
        /// </summary>
        public int StatusAjuste { get; set; }

        /// <summary>
        /// Inicializa uma nova instância da classe <see cref="DadosFreezeFrame"/>.
        /// </summary>
        public DadosFreezeFrame() 
        {
            // Each instance gets its own empty list, so Leituras can be enumerated or appended to
            // without a null check. StatusAjuste starts at -1, which is outside the range of
            // ordinary non-negative status values.
            Leituras = new List<dynamic>();
            StatusAjuste = -1;
            TemGrupos = false;
        }
    }
}
