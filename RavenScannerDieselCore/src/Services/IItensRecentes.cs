using Raven.ScannerDiesel.Core.Model;
using System.Collections.Generic;

namespace Raven.ScannerDiesel.Core.Services
{
    /// <summary>
    /// Interface que representa o acesso ao armazenamento de Itens Recentes.
    /// </summary>
    public interface IItensRecentes
    {
        /// <summary>
        /// Método que tem como objetivo carregar os Itens Recentes acessados.
        /// </summary>
        /// <returns>Retorna uma Lista de <see cref="ItemRecente"/>.</returns>
        List<ItemRecente> CarregarLista();

        /// <summary>
        /// Método que tem como objetivo Salvar os Itens Recentes acessados.
        /// </summary>
        /// <param name="Itens">Lista de Itens Recentes a serem Salvos.</param>
        void SalvarLista(List<ItemRecente> Itens);
    }
}
