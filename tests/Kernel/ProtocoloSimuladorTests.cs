using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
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
    /// The diagnosis jobs through ProtocoloScanner against the project's scanner simulator.
    /// </summary>
    [Collection("Aplicativo")]
    public class ProtocoloSimuladorTests : IDisposable
    {
        public void Dispose() => SimuladorApp.Parar();

        static async Task<SimuladorApp> ConectarSistema(string Sistema, Result<FuncoesSuportadas> funcoes = null)
        {
            var app = await SimuladorApp.ConectarAsync();
            var protocolo = app.Bluetooth.Protocolo;
            Assert.Equal(SetarSistemaResult.Ok, await protocolo.SetarSistemaExAsync(Dados.Instance.GetCodigoSistema(Sistema)));
            Assert.Equal(ConectarResult.Ok, await protocolo.ConectarAsync(funcoes ?? new Result<FuncoesSuportadas>()));
            return app;
        }

        [Fact]
        public async Task LeiturasDoSistemaMudamDeValor()
        {
            var funcoes = new Result<FuncoesSuportadas>();
            var app = await ConectarSistema("Sist_Fiat_Marelli7GF", funcoes);
            var protocolo = app.Bluetooth.Protocolo;
            Assert.Equal(FuncoesSuportadas.Leitura | FuncoesSuportadas.CodigoECU | FuncoesSuportadas.Atuador | FuncoesSuportadas.Avancado | FuncoesSuportadas.Falha, funcoes.Value);

            var leituras = new Result<List<Leitura>>();
            Assert.Equal(ListarLeiturasResult.Ok, await protocolo.ListarLeiturasAsync(leituras, new Result<List<int>>()));
            Assert.Equal(56, leituras.Value.Count);
            var rotacao = leituras.Value.Single(l => l.Identificador == Dados.Instance.EnumLeituras["Lt_Rot_Motor"]);
            Assert.Equal("scanner_leituras_descricao_" + rotacao.Identificador, rotacao.Descricao);
            Assert.Equal("leituras_grupoRotacao", rotacao.Grupo);

            var valores = new ConcurrentBag<int>();
            app.Bluetooth.AddHandler(ComandosBluetooth.URCLt, (c, s, a) =>
            {
                // Lt=<id, 4 hex><value, 8 hex>
                if (System.Convert.ToInt32(a.Substring(0, 4), 16) == rotacao.Identificador)
                    valores.Add(System.Convert.ToInt32(a.Substring(4, 8), 16));
            });
            Assert.Equal(CfgLeituraResult.Ok, await protocolo.CfgLeituraAsync(rotacao.Identificador, true, false));
            await SimuladorApp.Aguardar(() => valores.Distinct().Count() >= 3);
            Assert.Equal(CfgLeituraResult.Ok, await protocolo.CfgLeituraAsync(rotacao.Identificador, false, false));
        }

        [Fact]
        public async Task FalhasSaoLidasEApagadas()
        {
            var protocolo = (await ConectarSistema("Sist_Volks_BRAROTIA_EDC07_6Cil")).Bluetooth.Protocolo;
            var falhas = new Result<List<Falha>>();
            Assert.Equal(ListarFalhasResult.Ok, await protocolo.ListarFalhasAsync(falhas));
            Assert.Equal(new[] { "P0239", "P0235" }, falhas.Value.Select(f => f.CodigoExibicao));

            Assert.Equal(ExcluirFalhasResult.Ok, await protocolo.ExcluirFalhasAsync());
            Assert.Equal(ListarFalhasResult.Ok, await protocolo.ListarFalhasAsync(falhas));
            Assert.Empty(falhas.Value);
        }

        [Fact]
        public async Task FreezeFrameDeUmaFalha()
        {
            var protocolo = (await ConectarSistema("Sist_Fiat_Marelli7GF")).Bluetooth.Protocolo;
            var ajustes = new Result<List<Ajuste>>();
            Assert.Equal(ListarAjustesResult.Ok, await protocolo.ListarAjustesAsync(ajustes));
            Assert.Contains(ajustes.Value, a => a.Identificador == Dados.Instance.EnumAjustes["Ajuste_FreezeFrameData"]);
            var falhas = new Result<List<Falha>>();
            await protocolo.ListarFalhasAsync(falhas);

            using (var freezeFrame = new FreezeFrame(SimuladorAppBluetooth(), falhas.Value[0]))
            {
                var dados = await freezeFrame.Executar(CancellationToken.None);
                Assert.Equal(-2, dados.StatusAjuste);
                var grupo = Assert.IsType<GrupoLeiturasFF>(Assert.Single(dados.Leituras));
                Assert.Equal("scanner_textos_0", grupo.Grupo);
                Assert.Equal(1235, grupo.Single(l => l.Identificador == Dados.Instance.EnumLeituras["Lt_Rot_Motor"]).Valor);
            }
        }

        static BluetoothService SimuladorAppBluetooth() => Aplicativo.Instance.GetService<BluetoothService>();

        [Fact]
        public async Task IdentificacaoDaECU()
        {
            var protocolo = (await ConectarSistema("Sist_Volks_BRAROTIA_EDC07_6Cil")).Bluetooth.Protocolo;
            var dados = new Result<List<DadosECU>>();
            Assert.Equal(ListarCodigoECUResult.Ok, await protocolo.ListarCodigoECUAsync(dados));
            var vin = dados.Value.Single(d => d.Identificacao == Dados.Instance.EnumCodigoECU["ECU_VIN"]);
            Assert.Equal("9532L82W5AR002335", vin.Dados);
            Assert.Equal("scanner_codigoECU_" + vin.Identificacao, vin.Texto);
        }

        [Fact]
        public async Task AtuadorLigaEDesliga()
        {
            var protocolo = (await ConectarSistema("Sist_Fiat_Marelli7GF")).Bluetooth.Protocolo;
            var atuadores = new Result<List<Atuador>>();
            Assert.Equal(ListarAtuadoresResult.Ok, await protocolo.ListarAtuadoresAsync(atuadores));
            Assert.Equal(13, atuadores.Value.Count);
            var bomba = Dados.Instance.EnumAtuadores["Atuador_Rele_BombComb"];
            Assert.Equal(UsarAtuadorResult.Ok, await protocolo.UsarAtuadorAsync(bomba, true));
            Assert.Equal(UsarAtuadorResult.Ok, await protocolo.UsarAtuadorAsync(bomba, false));
            Assert.Equal(UsarAtuadorResult.ErroAtuadorInexistente, await protocolo.UsarAtuadorAsync(0x7FFF, true));
        }
    }
}
