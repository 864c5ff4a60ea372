using Raven.ScannerDiesel.Dados;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    public static class Filtros
    {
        /// <summary>
        /// Whether a tab shows this engine type (TipoSistema constants), as SelecionarMontadoraPresenter fills its lists.
        /// </summary>
        public static bool FiltrarTipoSistema(FiltroTipoSistema filtro, int tipo)
        {
            switch (filtro)
            {
                case FiltroTipoSistema.Otto: return tipo == TipoSistema.Otto;
                case FiltroTipoSistema.Diesel: return tipo == TipoSistema.Diesel || tipo == TipoSistema.DieselLeve || tipo == TipoSistema.DieselNOx;
                case FiltroTipoSistema.DieselPesado: return tipo == TipoSistema.DieselPesado;
                default: return true;
            }
        }
    }
}
