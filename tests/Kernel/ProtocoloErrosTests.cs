/*
 * Drives the simulator's protocol into its error replies: a system that doesn't exist or isn't
 * set, a second connect, a busy kernel, unknown ids, and the vehicle and Bluetooth links dropping.
 * Each test starts its own simulated app through SimuladorApp.ConectarAsync, which returns once
 * the scanner check reaches normal mode. Dispose then stops that app's link so its ping loop ends
 * with the test. The shared collection name makes xUnit run these tests one at a time with the
 * others in that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using Xunit;
using Dados = Raven.ScannerDiesel.Core.Kernel.Dados;

namespace Tests.Kernel
{
    /// <summary>
    /// The protocol's error replies and the loss of the link, against the simulator.
    /// </summary>
    [Collection("Aplicativo")]
    public class ProtocoloErrosTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this runs after every test.
        /// </summary>
        public void Dispose() => SimuladorApp.Parar();

        [Fact]
        public async Task ErrosDeSistemaEConexao()
        {
            var protocolo = (await SimuladorApp.ConectarAsync()).Bluetooth.Protocolo;
            Assert.Null(Dados.Instance.GetCodigoSistema("Sist_Inexistente"));
            // The name above has no code, so a made-up code "FFFF" is sent instead and is refused.
            Assert.Equal(SetarSistemaResult.ErroSistemaInexistente, await protocolo.SetarSistemaAsync("FFFF"));
            // Connecting needs a system set first; without one, the reply is
            // ErroSistemaNaoCarregado.
            Assert.Equal(ConectarResult.ErroSistemaNaoCarregado, await protocolo.ConectarAsync(new Result<FuncoesSuportadas>()));

            Assert.Equal(SetarSistemaResult.Ok, await protocolo.SetarSistemaAsync(Dados.Instance.GetCodigoSistema("Sist_Fiat_Marelli7GF")));
            Assert.Equal(ConectarResult.Ok, await protocolo.ConectarAsync(new Result<FuncoesSuportadas>()));
            // While connected, a second connect is refused, and so is a plain SetarSistema, even
            // for the same system.
            Assert.Equal(ConectarResult.ErroJaConectado, await protocolo.ConectarAsync(new Result<FuncoesSuportadas>()));
            Assert.Equal(SetarSistemaResult.ErroSistemaConectado, await protocolo.SetarSistemaAsync(Dados.Instance.GetCodigoSistema("Sist_Fiat_Marelli7GF")));
            // SetarSistemaEx disconnects the system that is still connected and sets the new one.
            Assert.Equal(SetarSistemaResult.Ok, await protocolo.SetarSistemaExAsync(Dados.Instance.GetCodigoSistema("Sist_Volks_BRAROTIA_EDC07_6Cil")));
        }

        [Fact]
        public async Task LeiturasEAjustesOcupamOKernel()
        {
            var protocolo = (await SimuladorApp.ConectarAsync()).Bluetooth.Protocolo;
            await protocolo.SetarSistemaExAsync(Dados.Instance.GetCodigoSistema("Sist_Fiat_Marelli7GF"));
            await protocolo.ConectarAsync(new Result<FuncoesSuportadas>());
            var rotacao = Dados.Instance.EnumLeituras["Lt_Rot_Motor"];

            Assert.Equal(CfgLeituraResult.Ok, await protocolo.CfgLeituraAsync(rotacao, true, false));
            // A reading switched on keeps the kernel busy, so no adjustment can start.
            Assert.Equal(IniciarAjusteResult.ErroKernelOcupado, await protocolo.IniciarAjusteAsync(Dados.Instance.EnumAjustes["Proc_ResetConfig"]));
            // The simulator answers every eleventh accepted reading change with a link error.
            for (var i = 0; i < 9; i++)
                Assert.Equal(CfgLeituraResult.Ok, await protocolo.CfgLeituraAsync(rotacao, true, false));
            // Counting changes: one above plus nine in the loop makes ten accepted, so this
            // eleventh gets ErroNaoConectado, and the retry on the next line is accepted.
            Assert.Equal(CfgLeituraResult.ErroNaoConectado, await protocolo.CfgLeituraAsync(rotacao, false, false));
            Assert.Equal(CfgLeituraResult.Ok, await protocolo.CfgLeituraAsync(rotacao, false, false));
            // 0x7FFF serves as an id the loaded system has neither as an adjustment nor as an
            // actuator.
            Assert.Equal(IniciarAjusteResult.ErroAjusteInexistente, await protocolo.IniciarAjusteAsync(0x7FFF));
            Assert.Equal(UsarAtuadorResult.ErroAtuadorInexistente, await protocolo.UsarAtuadorAsync(0x7FFF, true));
        }

        [Fact]
        public async Task PerdaDoSistemaEDoEnlace()
        {
            var app = await SimuladorApp.ConectarAsync();
            var protocolo = app.Bluetooth.Protocolo;
            await protocolo.SetarSistemaExAsync(Dados.Instance.GetCodigoSistema("Sist_Fiat_Marelli7GF"));
            await protocolo.ConectarAsync(new Result<FuncoesSuportadas>());

            // The vehicle link drops: the system commands stop waiting and report it.
            app.Bluetooth.ComandoRecebido("URC", "Desconectou");
            // Handing the simulator the message URC with Desconectou, as if received, clears
            // SistemaConectado at once.
            Assert.False(app.Bluetooth.SistemaConectado);
            Assert.Equal(ListarLeiturasResult.Desconectou, await protocolo.ListarLeiturasAsync(new Result<List<Leitura>>(), new Result<List<int>>()));

            // The Bluetooth link drops: every command ends in ErroBT.
            await app.Bluetooth.StopAsync();
            // Once the link is stopped, the mode falls to Desconectado, and every later command
            // replies ErroBT without reaching the kernel.
            Assert.Equal(ModoOperacao.Desconectado, app.Bluetooth.ModoOperacao);
            Assert.Equal(SetarSistemaResult.ErroBT, await protocolo.SetarSistemaAsync(Dados.Instance.GetCodigoSistema("Sist_Fiat_Marelli7GF")));
            Assert.Equal(PingResult.ErroBT, await protocolo.PingAsync());
        }
    }
}
