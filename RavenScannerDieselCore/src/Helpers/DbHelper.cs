/*
 * Builds a LINQ expression that filters Grupo records by MegaBloco, combining conditions with
 * LinqKit's PredicateBuilder. A selection of exactly Otto, Diesel or DieselPesado yields a single
 * condition. Any other selection value falls back to OR-ing one condition for each type whose flag
 * is set in the available filters.
 */
using NLog;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Dados;
using System.Linq.Expressions;
using LinqKit;

namespace Raven.ScannerDiesel.Core.Helpers
{
    public static class DbHelper
    {
        public static Expression<System.Func<Grupo,bool>> PreparaFiltroGrupos(FiltroTipoSistema FiltroSelecionado, FiltroTipoSistema FiltrosDisponiveis)
        {
            // Starting from False makes each Or add matches; if nothing is added, the predicate
            // matches no group.
            Expression<System.Func<Grupo, bool>> predicado = PredicateBuilder.False<Grupo>();

            switch (FiltroSelecionado)
            {
                case FiltroTipoSistema.Otto:
                    predicado = predicado.Or(g => g.MegaBloco == MegaBloco.Otto);
                    break;
                case FiltroTipoSistema.Diesel:
                    // The Diesel filter maps to MegaBloco.DieselLeve, not to DieselPesado.
                    predicado = predicado.Or(g => g.MegaBloco == MegaBloco.DieselLeve);
                    break;
                case FiltroTipoSistema.DieselPesado:
                    predicado = predicado.Or(g => g.MegaBloco == MegaBloco.DieselPesado);
                    break;
                // Handles combined or empty selections. For example, with FiltrosDisponiveis =
                // Otto | Diesel the result is MegaBloco == Otto || MegaBloco == DieselLeve.
                default:
                    if (FiltrosDisponiveis.HasFlag(FiltroTipoSistema.Otto))
                        predicado = predicado.Or(g => g.MegaBloco == MegaBloco.Otto);
                    
                    if (FiltrosDisponiveis.HasFlag(FiltroTipoSistema.Diesel))
                    {
                        predicado = predicado.Or(g => g.MegaBloco == MegaBloco.DieselLeve);
                    }

                    if (FiltrosDisponiveis.HasFlag(FiltroTipoSistema.DieselPesado))
                        predicado = predicado.Or(g => g.MegaBloco == MegaBloco.DieselPesado);
                    
                    break;
            }

            return predicado;
        }
    }
}
