/*
 * Each Atualizar method rebuilds one column's list from the choices before it and clears that
 * column's selection, which the next column depends on. ModelosEscolhidos narrows the maker's
 * models to those with the chosen name whose year range covers the chosen year.
 */
using System.Collections.Generic;
using System.Linq;
using Raven.ScannerDiesel.Dados;

namespace Raven.ScannerDiesel.Core.Presenter
{
    /// <summary>
    /// The search's columns, each filled from the choice in the one before: maker, model name, year, system type, system.
    /// </summary>
    public partial class BuscaAvancadaPresenter
    {
        private IEnumerable<Modelo> ModelosDaMontadora() =>
            MontadoraSelecionada == null ? Enumerable.Empty<Modelo>() : MontadoraSelecionada.ListaModelos;

        /// <summary>
        /// A null or non-numeric year matches no model. Example: a model with years 2010 to 2015
        /// matches "2012" but not "2016".
        /// </summary>
        private IEnumerable<Modelo> ModelosEscolhidos() =>
            ModelosDaMontadora().Where(m => m.NomeGenerico == ModeloSelecionado && int.TryParse(AnoSelecionado, out int ano) && m.AnoInicial <= ano && ano <= m.AnoFinal);

        private void AtualizarModelos()
        {
            Modelos = ModelosDaMontadora().Select(m => m.NomeGenerico).Distinct().OrderBy(n => n).ToList();
            ModeloSelecionado = null;
        }

        private void AtualizarAnos()
        {
            // Each model's inclusive range is expanded, so 2010 to 2012 gives 2010, 2011 and 2012.
            // Overlapping ranges merge through Distinct, and years are sorted as numbers before
            // becoming text.
            Anos = ModelosDaMontadora().Where(m => m.NomeGenerico == ModeloSelecionado)
                .SelectMany(m => Enumerable.Range(m.AnoInicial, m.AnoFinal - m.AnoInicial + 1))
                .Distinct().OrderBy(a => a).Select(a => a.ToString()).ToList();
            AnoSelecionado = null;
        }

        private void AtualizarTipos()
        {
            Tipos = ModelosEscolhidos().SelectMany(m => m.Sistemas).Where(s => s.TipoSistema != null)
                .Select(s => s.TipoSistema).Distinct().OrderBy(t => t.Nome).ToList();
            TipoSelecionado = null;
        }

        private void AtualizarSistemas()
        {
            // A system with a null TipoSistema matches only while TipoSelecionado is null.
            // Distinct relies on Sistema's own equality.
            Sistemas = ModelosEscolhidos().SelectMany(m => m.Sistemas).Where(s => s.TipoSistema == TipoSelecionado)
                .Distinct().OrderBy(s => s.Nome).ToList();
            SistemaSelecionado = null;
        }
    }
}
