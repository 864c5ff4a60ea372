/*
 * Internal contract for building a fault report from a system, model, plate, fault list and ECU
 * code list.
 */
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Dados;
using System.Collections.Generic;

namespace Raven.ScannerDiesel.Core.Services
{
    internal interface IReportService : IService
    {
        void GerarRelatorioFalhas(Sistema Sistema, Modelo Modelo, string Placa, List<Falha> Falhas, List<DadosECU> CodigoECU);
    }
}
