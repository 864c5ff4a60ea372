using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Raven.ScannerDiesel.Core.Model
{
    /// <summary>
    /// Representa um grupo de itens das leituras exibidas em tela.
    /// </summary>
    public class GrupoLeitura : ObservableCollection<Leitura>
    {
        /// <summary>
        /// Obtém ou define a descrição do grupo.
        /// </summary>
        public string Grupo { get; set; }

        /// <summary>
        /// Inicializa uma nova instância da classe <see cref="GrupoLeitura"/>.
        /// </summary>
        public GrupoLeitura(string Grupo, IEnumerable<Leitura> Items) : base(Items)
        {
            this.Grupo = Grupo;
        }

        /// <summary>
        /// An empty group, filled as its readings arrive.
        /// </summary>
        public GrupoLeitura(string Grupo)
        {
            this.Grupo = Grupo;
        }
    }
}
