/*
 * Sub-view contract for an adjustment table, which is either filled from a flat list of cells with
 * column and row counts or cleared.
 */
using Raven.ScannerDiesel.Core.Model.TelasPersonalizadasAjustes;
using System.Collections.Generic;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas
{
    public interface ITabelaAjusteView : IXFSubView
    {
        void PreencherTabela(List<ItemTabela> celulas, int numColunas, int numLinhas);
        void LimparTabela();
    }
}
