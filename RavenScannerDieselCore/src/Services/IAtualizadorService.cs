/*
 * Declares an update check, with a beta-on-Windows switch, that returns one of three
 * StatusAtualizacao values, plus version and date texts.
 */
using System.Threading.Tasks;

namespace Raven.ScannerDiesel.Core.Services
{
    public enum StatusAtualizacao
    {
        Atualizado,
        AtualizacaoDisponivel,
        ErroVerificacao
    }

    public interface IAtualizadorService : IService
    {
        Task<StatusAtualizacao> VerificaAtualizacao(bool BetaWindows);

        string Versao { get; }

        string Data { get; }
    }
}
