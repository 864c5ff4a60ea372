/*
 * Lists the states that an update check and its download can be in.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.AtualizacaoLiberacao
{
    public enum EstadoVerificaAtualizacao{ Procurando,Atualizado, ErroVerificacao, AtualizacaoDisponivel,Download, ErroDownload };
}
