/*
 * Records diagnostic-session statistics in the user database through XPO units of work.
 * RegistraUsoSistemaECU reads ECU identification codes over Bluetooth when the connection
 * succeeded and the vehicle has an ECU, then hands them to RegistraUsoSistema, which saves a
 * UsoSistema record and returns its Oid. Callers keep that Guid as the session key: RegistraTempo
 * later finds the record by it to add duration and connection count, and RegistraUsoAjuste stores
 * it as Sessao on each adjustment record. Each method opens and commits its own unit of work on
 * app.Database.UserDataLayer.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Raven.ScannerDiesel.Dados;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Linq;
using Raven.ScannerDiesel.Dados.Estatisticas;

namespace Raven.ScannerDiesel.Core.Services
{
    [ServiceMapping(typeof(EstatisticasService))]
    public class EstatisticasService: IService
    {
        private readonly Aplicativo app;

        public EstatisticasService(Aplicativo aplicativo)
        {
            app = aplicativo;
        }

        public async Task<Guid> RegistraUsoSistemaECU(Sistema Sistema, Modelo Modelo, ConectarResult conectarResult, bool PossuiECU, bool RelatorioFalhas)
        {
            string dadosECU = null;
            string vin = null;
            string diagIdx = null;
            string ecuId = null;
            string softECU = null;

            // The ECU is queried only when the connection result is Ok and the vehicle has an ECU;
            // otherwise every ECU field stays null and usage is still recorded.
            if (conectarResult == ConectarResult.Ok & PossuiECU)
            {
                var b = Aplicativo.Instance.GetService<BluetoothService>();
                // The protocol call fills this container, and its Value is read only after an Ok
                // result.
                var codECU = new Result<System.Collections.Generic.List<DadosECU>>();
                var r = await b.Protocolo.ListarCodigoECUAsync(codECU);
                if (r == ListarCodigoECUResult.Ok)
                {
                    // Builds a JSON array of objects whose c holds the enum name of the
                    // identification and d holds the raw data.
                    dadosECU = JsonConvert.SerializeObject(codECU.Value.Select(c => new { c = Kernel.Dados.Instance.GetNomeEnumECU(c.Identificacao), d = c.Dados }).ToList());
                    vin = GetCodigoECU(codECU.Value, "ECU_VIN");
                    diagIdx = GetCodigoECU(codECU.Value, "ECU_IndecDiag");
                    ecuId = GetCodigoECU(codECU.Value, "ECU_ID");
                    softECU = GetCodigoECU(codECU.Value, "ECU_SoftECU");
                }
            }
            // The method completes without further awaiting here, and the returned Guid is wrapped
            // in the Task; the connection result is stored as its int value.
            return RegistraUsoSistema(Sistema.NomeEnum, Sistema.DataAtualizacao, (int)conectarResult, dadosECU, vin, diagIdx, ecuId, softECU, Modelo, RelatorioFalhas);
        }

        /// <summary>
        /// Returns the comma-joined data of every entry whose identification matches the named
        /// code, or null on failure.
        /// </summary>
        private string GetCodigoECU(System.Collections.Generic.List<DadosECU> DadosECU, string CodigoECU)
        {
            try
            {
                var id = Kernel.Dados.Instance.EnumCodigoECU[CodigoECU];
                // Null data counts as empty, and a comma is added only after a non-empty prefix:
                // entries "A" and "B" give "A,B", entries "" and "B" give "B", and no match gives
                // "".
                return DadosECU.Where(c => c.Identificacao == id).Select(c => c.Dados ?? "").Aggregate("", (c, n) => c + (c == "" ? "" : ",") + n);
            }
            catch 
            {
                // Any exception, such as a failed code lookup, yields null, so that field is
                // simply left empty in the record.
                return null;
            }
        }
 
        /// <summary>
        /// Modelo is optional; without it the record is marked BuscaAvancada and its manufacturer,
        /// model and engine stay null.
        /// </summary>
        public Guid RegistraUsoSistema(string Sistema, DateTime DataAtualizacao, int Status, string DadosECU = null, string VIN = null, string DiagIdx = null, string EcuID = null, string SoftECU = null, Modelo Modelo = null, bool RelatorioFalhas = false)
        {
            var s = app.GetService<SettingsService>();
            using (var uow = new UnitOfWork(app.Database.UserDataLayer))
            {
                var us = new UsoSistema(uow)
                {
                    VersaoApp = app.GetType().Assembly.GetName().Version.ToString(),
                    Data = DateProvider.Now,
                    DataOnline = DateProvider.VerificadoOnline,
                    Sistema = Sistema,
                    DataAtualizacao = DataAtualizacao,
                    Status = Status,
                    Serial = s.SerialScanner,
                    ECU = DadosECU,
                    VIN = VIN,
                    DiagIdx = DiagIdx,
                    EcuID = EcuID,
                    SoftECU = SoftECU,
                    BuscaAvancada = Modelo == null,
                    Montadora = Modelo?.Montadora?.Nome,
                    Modelo = Modelo?.Nome,
                    Motor = Modelo?.Motor,
                    RelatorioFalhas = RelatorioFalhas
                };
                uow.CommitChanges();
                // The Oid is the session key that RegistraTempo and RegistraUsoAjuste expect.
                return us.Oid;
            }
        }

        public void RegistraTempo(Guid SessaoUso, TimeSpan Tempo, int Conexoes)
        {
            using (var uow = new UnitOfWork(app.Database.UserDataLayer))
            {
                // If no record has this Oid, nothing is changed or committed.
                var us = uow.FindObject<UsoSistema>(UsoSistema.Fields.Oid == (CriteriaOperator)SessaoUso);
                if (us != null) { us.Duracao = Tempo; us.Conexoes = Conexoes; uow.CommitChanges(); }                
            }
        }

        /// <summary>
        /// Sistema and Ajuste are dereferenced and must not be null, while Modelo may be null.
        /// </summary>
        public void RegistraUsoAjuste(Sistema Sistema, Modelo Modelo, Ajuste Ajuste, string Dados, TimeSpan Duracao, int Status, Guid Sessao)
        {            
            var s = app.GetService<SettingsService>();
            using (var uow = new UnitOfWork(app.Database.UserDataLayer))
            {
                var us = new UsoAjuste(uow)
                {
                    VersaoApp = app.GetType().Assembly.GetName().Version.ToString(),
                    Data = DateProvider.Now,
                    DataOnline = DateProvider.VerificadoOnline,
                    Ajuste = Kernel.Dados.Instance.GetNomeEnumAjuste(Ajuste.Identificador),
                    Serial = s.SerialScanner,
                    Sistema = Sistema.NomeEnum,                    
                    DataAtualizacao = Sistema.DataAtualizacao
                };
                us.Modelo = Modelo?.Nome;
                us.Motor = Modelo?.Motor;
                us.Montadora = Modelo?.Montadora?.Nome;
                us.BuscaAvancada = Modelo == null;
                us.Duracao = Duracao;
                us.Dados = Dados;
                us.Status = Status;
                us.Sessao = Sessao;
                uow.CommitChanges();
            }

        }
    }
}
