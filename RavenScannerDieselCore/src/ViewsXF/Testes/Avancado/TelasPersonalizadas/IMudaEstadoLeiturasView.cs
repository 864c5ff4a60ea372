/*
 * Sub-view contract with one call that scrolls the list of states to a given item.
 */
using Raven.ScannerDiesel.Core.Model.TelasPersonalizadasAjustes;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas
{
    public interface IMudaEstadoLeiturasView : IXFSubView
    {
        void ScrollListaEstados(object item);
    }
}
