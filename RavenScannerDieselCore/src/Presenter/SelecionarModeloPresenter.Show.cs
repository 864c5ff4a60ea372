using System.Linq;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Dados;

namespace Raven.ScannerDiesel.Core.Presenter
{
    public partial class SelecionarModeloPresenter
    {
        /// <summary>
        /// Lists the maker's models, narrowed to a generic name and a year when given (null, 0: all), of the
        /// engine types the filter shows.
        /// </summary>
        public Task Show(Montadora montadora, string nomeGenerico, int ano, FiltroTipoSistema tipoSistema)
        {
            Montadora = montadora;
            Modelos = montadora.ListaModelos
                .Where(m => nomeGenerico == null || m.NomeGenerico == nomeGenerico)
                .Where(m => ano == 0 || (m.AnoInicial <= ano && ano <= m.AnoFinal))
                .Where(m => Filtros.FiltrarTipoSistema(tipoSistema, m.TipoSistema))
                .OrderBy(m => m.Nome)
                .ToList();
            ModeloSelecionado = null;
            return ShowView();
        }
    }
}
