/*
 * Sub-view contract for the list of initial-requirement readings: ClearListView empties the list,
 * and LoadListView fills it from an observable collection.
 */
using Raven.ScannerDiesel.Core.Model.TelasPersonalizadasAjustes;
using System.Collections.ObjectModel;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.TelasPersonalizadas
{
    public interface ILeiturasRequisitosIniciaisView : IXFSubView
    {
        void ClearListView();
        void LoadListView(ObservableCollection<ItemLeituraRequisitoInicial> leiturasRequisitos);
    }
}
