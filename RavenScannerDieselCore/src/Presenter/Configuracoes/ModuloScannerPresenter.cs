/*
 * Shows the serial of the configured scanner module and offers two ways out: picking another
 * module through SelecionarModuloScannerPresenter, or going back to the configuration menu. Serial
 * is refreshed from SettingsService each time Show runs, just before the view is displayed.
 */
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Configuracoes;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Presenter.Configuracoes
{
    public class ModuloScannerPresenter : BaseXFPresenter<IModuloScannerView>
    {
        /// <summary>
        /// The commands are assigned through their property setters, which works even though the
        /// backing fields are declared below the constructor.
        /// </summary>
        public ModuloScannerPresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            this.ReconfigurarModuloCommand  = new AsyncDelegateCommand(OnReconfigurarModulo);
            this.VoltarCommand = new AsyncDelegateCommand(OnVoltar);
        }
        private AsyncDelegateCommand _ReconfigurarModuloCommand;
        private AsyncDelegateCommand _VoltarCommand;
        public AsyncDelegateCommand ReconfigurarModuloCommand
        {
            get { return _ReconfigurarModuloCommand; }
            set { this.ChangeProperty<AsyncDelegateCommand>(ref _ReconfigurarModuloCommand, value, nameof(ReconfigurarModuloCommand)); }
        }
        public AsyncDelegateCommand VoltarCommand
        {
            get { return _VoltarCommand; }
            set { this.ChangeProperty<AsyncDelegateCommand>(ref _VoltarCommand, value, nameof(VoltarCommand)); }
        }
        private Task OnReconfigurarModulo()
        {
            return this.Aplicativo.GetPresenter<SelecionarModuloScannerPresenter>().Show();
        }
        private Task OnVoltar()
        {
            return this.Aplicativo.GetPresenter<MenuConfiguracoesPresenter>().Show();
        }
        private string _Serial;
        public string Serial
        {
            get { return _Serial; }
            set { this.ChangeProperty<string>(ref _Serial, value, nameof(Serial)); }
        }
        public Task Show()
        {
            // local onde retorna o modulo conectado (Serial)
           Serial  = this.Aplicativo.GetService<SettingsService>().SerialScanner.ToString();
            return this.ShowView();
        }
    }
}
