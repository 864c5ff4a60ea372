/*
 * Writes one system's section of a PDF report through the RelatorioPdf line helpers: the vehicle
 * with its system line, the control unit identification as translated label and value, and the
 * fault list.
 */
using System.Collections.Generic;
using System.IO;
using Raven.ScannerDiesel.Core.Model;

namespace Raven.ScannerDiesel.Core.Presenter.Testes
{
    /// <summary>
    /// The report of one system: the vehicle, the control unit's identification and its faults.
    /// </summary>
    public class RelatorioFalhas : RelatorioPdf
    {
        public RelatorioFalhas(Stream Saida) : base(Saida)
        {
        }

        public void WriteIdentificacaoVeiculo(string Montadora, string Motor, string Ano, string Placa, string TipoSistema, string Sistema, string KM)
        {
            WriteVeiculo(Montadora, Motor, Ano, Placa, KM);
            Linha(TipoSistema + ": " + Sistema);
            Linha();
        }

        public void WriteCodigoECU(List<DadosECU> Codigos)
        {
            foreach (var codigo in Codigos)
                Linha(Strings.GetString(codigo.Texto) + ": " + codigo.Dados);
            Linha();
        }

        public void WriteFalhas(List<Falha> Falhas)
        {
            // A null or empty list prints the translated no-faults line in place of the list.
            if (Falhas == null || Falhas.Count == 0)
                Linha(Strings.GetString("falhas_semFalhas"));
            else
                WriteListaFalhas(Falhas);
        }
    }
}
