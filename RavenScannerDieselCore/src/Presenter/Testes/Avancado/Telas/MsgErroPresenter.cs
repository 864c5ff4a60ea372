/*
 * Records and shows an adjustment error that the scanner reports. Outside debug mode,
 * ProcessaComando first saves an ErroAjuste row holding the raw argument text. It then cuts the
 * state and data fields out of the arguments and, together with the system code and adjustment
 * identifier, puts them into bindable properties before showing the view inside the
 * EfetuarAjustePresenter host. Continuing shows the wait message, refreshes the main menu
 * statistics and then cancels the running adjustment.
 */
using System;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core.Kernel;
using Raven.ScannerDiesel.Core.Helpers;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.Telas;
using Raven.ScannerDiesel.Dados;

namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado.Telas
{
    public class MsgErroPresenter : BaseXFSubViewPresenter<IMsgErroView>, IContinuarHandler
    {
        private string _Sistema;
        public string Sistema
        {
            get { return _Sistema; }
            set { this.ChangeProperty(ref _Sistema, value); }
        }
        private string _Ajuste;
        public string Ajuste
        {
            get { return _Ajuste; }
            set { this.ChangeProperty(ref _Ajuste, value); }
        }
        private string _Estado;
        public string Estado
        {
            get { return _Estado; }
            set { this.ChangeProperty(ref _Estado, value); }
        }
        private string _Dados;
        public string Dados
        {
            get { return _Dados; }
            set { this.ChangeProperty(ref _Dados, value); }
        }

        public AsyncDelegateCommand ContinuarCommand { get; set; }

        /// <summary>
        /// The sub view is placed inside the view of EfetuarAjustePresenter, so that presenter's
        /// view must exist whenever this one is shown.
        /// </summary>
        protected override ISubViewHost Host => Aplicativo.GetPresenter<EfetuarAjustePresenter>().View;

        public MsgErroPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            ContinuarCommand = new AsyncDelegateCommand(OnContinuar);
        }

        /// <summary>
        /// Each step is awaited before the next one starts, so the adjustment is cancelled only
        /// after the wait message and the statistics refresh have finished.
        /// </summary>
        private async Task OnContinuar()
        {
            await Aplicativo.GetPresenter<MessagePresenter>().ShowAguarde();
            await Aplicativo.GetPresenter<MenuPrincipalPresenter>().AtualizarEstatisticasAsync();
            Aplicativo.GetPresenter<EfetuarAjustePresenter>().CancelarAjuste();
        }

        internal void ProcessaComando(string Argumentos, Raven.ScannerDiesel.Dados.Sistema Sistema, Raven.ScannerDiesel.Core.Model.Ajuste Ajuste)
        {
            // In debug mode nothing is saved and the error is only displayed.
            if (!Aplicativo.DebugMode)
            {
                // The unit of work is disposed at the end of this block, so the row is kept only
                // because CommitChanges runs inside it.
                using (var unit = new DevExpress.Xpo.UnitOfWork(Aplicativo.Database.UserDataLayer))
                {
                    var err = new Raven.ScannerDiesel.Dados.Estatisticas.ErroAjuste(unit);
                    err.Serial = Aplicativo.GetService<SettingsService>().SerialScanner;
                    err.Sistema = Sistema.NomeEnum;
                    err.DataAtualizacao = Sistema.DataAtualizacao;
                    err.Ajuste = Raven.ScannerDiesel.Core.Kernel.Dados.Instance.GetNomeEnumAjuste(Ajuste.Identificador);
                    err.Data = DateProvider.Now;
                    err.DataOnline = DateProvider.VerificadoOnline;
                    // VersaoApp is the assembly version of the concrete Aplicativo type, formatted
                    // with Version.ToString.
                    err.VersaoApp = Aplicativo.GetType().Assembly.GetName().Version.ToString();
                    err.Dados = Argumentos;
                    unit.CommitChanges();
                }
            }

            // The first 8 characters are dropped, and the remainder must hold at least 11
            // characters or the Substring calls below throw.
            var XXXX = Argumentos.Substring(8);
            // Sistema and Ajuste come from the passed objects, with the identifier written as 4
            // hex digits, while Estado and Dados come from the text. For example, a remainder of
            // "AB_12345678" gives Estado "AB", skips index 2 and gives Dados "12345678".
            var erro = new
            {
                Sistema = Raven.ScannerDiesel.Core.Kernel.Dados.Instance.GetCodigoSistema(Sistema.NomeEnum),
                Ajuste = Ajuste.Identificador.ToHexString(4),
                Estado = XXXX.Substring(0, 2),
                Dados = XXXX.Substring(3, 8),
            };
            // The properties are filled before ShowView so the view binds to the new values.
            this.Sistema = erro.Sistema;
            this.Ajuste = erro.Ajuste;
            this.Estado = erro.Estado;
            this.Dados = erro.Dados;
            ShowView();
        }
    }
}
