/*
 * Sends the user to the app store listing for this app's package so a newer version can be
 * installed. Both Show and the update command follow the same path: they stop the Bluetooth
 * service, then hand a market details URI built from the package name in the settings to the
 * device service. The back command cancels ctsDownload if one is set, then returns to the update
 * and release menu. Every bound property raises change notification through ChangeProperty, so the
 * view updates when a value is assigned.
 */
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.ViewsXF.AtualizacaoLiberacao;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Presenter.AtualizacaoLiberacao
{
    public class AtualizacaoOnlinePresenter : BaseXFPresenter<IAtualizacaoOnlineView>
    {
        CancellationTokenSource ctsDownload;

        public AtualizacaoOnlinePresenter(Aplicativo Aplicativo) : base(Aplicativo)
        {
            // Both commands are created once here, so the view binds to the same instances for the
            // presenter's whole lifetime.
            VoltarCommand = new AsyncDelegateCommand(OnVoltar);
            AtualizarCommand = new AsyncDelegateCommand(OnAtualizar);
        }

        /// <summary>
        /// Bluetooth is stopped and awaited before the store link is launched, so the link is shut
        /// down before control leaves the app.
        /// </summary>
        private async Task OnAtualizar()
        {
            var settings = Aplicativo.GetService<SettingsService>();
            var bluetooth = Aplicativo.GetService<BluetoothService>();

            await bluetooth.StopAsync();

            var disp = Aplicativo.GetService<IDispositivoService>();
            disp.Executar($"market://details?id={settings.PackageName}");
        }

        AsyncDelegateCommand _VoltarCommand;
        public AsyncDelegateCommand VoltarCommand
        {
            get { return _VoltarCommand; }
            set { ChangeProperty(ref _VoltarCommand, value); }
        }

        EstadoVerificaAtualizacao _Estado;
        public EstadoVerificaAtualizacao Estado
        {
            get { return _Estado; }
            set { ChangeProperty(ref _Estado, value); }
        }

        string _NovaVersao;
        public string NovaVersao
        {
            get { return _NovaVersao; }
            set { ChangeProperty(ref _NovaVersao, value); }
        }

        string _DataAtualizacao;
        public string DataAtualizacao
        {
            get { return _DataAtualizacao; }
            set { ChangeProperty(ref _DataAtualizacao, value); }
        }

        AsyncDelegateCommand _AtualizarCommand;
        public AsyncDelegateCommand AtualizarCommand
        {
            get { return _AtualizarCommand; }
            set { ChangeProperty(ref _AtualizarCommand, value); }
        }

        int _Progresso;
        public int Progresso
        {
            get { return _Progresso; }
            set { ChangeProperty(ref _Progresso, value); }
        }

        int _ProgressoMax;
        public int ProgressoMax
        {
            get { return _ProgressoMax; }
            set { ChangeProperty(ref _ProgressoMax, value); }
        }

        private Task OnVoltar()
        {
            // The null-conditional call makes this a no-op when no token source exists, and
            // navigation back to the menu still happens.
            ctsDownload?.Cancel();

            return Aplicativo.GetPresenter<MenuAtualizacaoLiberacaoPresenter>().Show();
        }

        /// <summary>
        /// Show does not display a view of its own. It goes straight to the store handoff, so
        /// choosing this screen from the menu launches the store directly.
        /// </summary>
        public Task Show()
        {
            return OnAtualizar();
        }

        private async void VerificarAtualizacao()
        {
            Estado = EstadoVerificaAtualizacao.Procurando;
            await Task.Delay(1000);

            var atu = Aplicativo.GetService<IAtualizadorService>();

            switch(await atu.VerificaAtualizacao(false))
            {
                case StatusAtualizacao.Atualizado:
                    Estado = EstadoVerificaAtualizacao.Atualizado;
                    break;

                case StatusAtualizacao.AtualizacaoDisponivel:
                    NovaVersao = atu.Versao;
                    DataAtualizacao = atu.Data;
                    Estado = EstadoVerificaAtualizacao.AtualizacaoDisponivel;
                    break;

                case StatusAtualizacao.ErroVerificacao:
                    Estado = EstadoVerificaAtualizacao.ErroVerificacao;
                    break;
            }
        }


    }
}
