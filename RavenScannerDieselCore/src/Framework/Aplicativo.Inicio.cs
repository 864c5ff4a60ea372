using System;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Raven.ScannerDiesel.Core.Presenter;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Simulador;
using Raven.ScannerDiesel.Dados.Estatisticas;

namespace Raven.ScannerDiesel.Core
{
    public abstract partial class Aplicativo
    {
        private BluetoothService bluetoothReal;

        /// <summary>
        /// Verdadeiro enquanto o serviço de Bluetooth é o simulador do scanner.
        /// </summary>
        public bool ModoSimulador { get; private set; }

        /// <summary>
        /// Inicia o aplicativo sem bloquear quem chama (XFApp.OnStart).
        /// </summary>
        public void Initialize()
        {
            _ = InicializarAsync();
        }

        /// <summary>
        /// Splash e passos da plataforma (false encerra a inicialização), depois as telas.
        /// </summary>
        private async Task InicializarAsync()
        {
            try
            {
                await GetPresenter<SplashScreenPresenter>().Show();
                if (await InitializeAsync())
                    await IniciarTelas();
            }
            catch (Exception e)
            {
                NotificarErro(e, "Erro na inicialização");
            }
        }

        /// <summary>
        /// Banco de dados, barra de status e a primeira tela: PrimeiroAcesso enquanto nenhum
        /// scanner foi pareado, senão o menu principal com o Bluetooth ligado ao scanner salvo.
        /// </summary>
        private async Task IniciarTelas()
        {
            Database = InitializeDatabase();
            MainView.SetStatusBarView(GetPresenter<BarraDeStatusPresenter>().View);

            var settings = GetService<SettingsService>();
            if (settings.SerialScanner == 0)
            {
                MainView.ExibirBarraDeStatus = false;
                await GetPresenter<PrimeiroAcessoPresenter>().Show();
            }
            else
            {
                await GetPresenter<MenuPrincipalPresenter>().Show();
                MainView.ExibirBarraDeStatus = true;
                GetService<BluetoothService>().Start(settings.BluetoothAddress);
            }
        }

        /// <summary>
        /// Troca o serviço de Bluetooth pelo simulador do scanner e abre o menu principal.
        /// </summary>
        public async Task IniciarModoSimulador()
        {
            if (ModoSimulador)
                return;
            // O serviço da plataforma só é parado se já foi criado.
            lock (sincronia)
                bluetoothReal = servicos.TryGetValue(typeof(BluetoothService), out var atual) ? (BluetoothService)atual : null;
            if (bluetoothReal != null)
                await bluetoothReal.StopAsync();
            var simulador = new SimuladorBluetooth(this);
            SetService<BluetoothService>(simulador);
            ModoSimulador = true;
            simulador.Start(null);
            MainView.ExibirBarraDeStatus = true;
            await GetPresenter<MenuPrincipalPresenter>().Show();
        }

        /// <summary>
        /// Para o simulador e volta ao serviço de Bluetooth da plataforma.
        /// </summary>
        public async Task FinalizarModoSimulador()
        {
            if (!ModoSimulador)
                return;
            await GetService<BluetoothService>().StopAsync();
            SetService(bluetoothReal);
            bluetoothReal = null;
            ModoSimulador = false;
        }

        partial void RegistrarErro(string Texto)
        {
            if (Database == null)
                return;
            using (var uow = new UnitOfWork(Database.UserDataLayer))
            {
                new ErroPrograma(uow)
                {
                    Oid = Guid.NewGuid(),
                    Serial = GetService<SettingsService>().SerialScanner,
                    Erro = Texto,
                    Data = DateTime.Now,
                    VersaoApp = GetType().Assembly.GetName().Version.ToString()
                };
                uow.CommitChanges();
            }
        }
    }
}
