/*
 * Result codes for four remote authorization calls: initiate, request, login and logout. All four
 * enums use -1 for ErroRequisicao, 0 for Sucesso and 5 for ErroLimiteChamadasApi. None of them
 * uses 3.
 */
namespace Raven.ScannerDiesel.Core.Services
{
    public enum AutoAuthADInitiateResponse
    {
        ErroRequisicao = -1,
        Sucesso = 0,
        ParametrosFaltando = 1,
        ErroLogin = 2,
        /// <summary>
        /// The numbers skip 3 and then 9, so they are fixed codes, not positions; casting an
        /// unlisted number gives an unnamed value.
        /// </summary>
        ErroOEMIDInvalido = 4,
        ErroLimiteChamadasApi = 5,
        ErroLoginInexistente = 6,
        ErroUsuarioNaoAutorizado = 7,
        ErroECUNaoSuportada = 8,
        ErroVINInvalido = 10
    }

    public enum AutoAuthADRequestResponse
    {
        ErroRequisicao = -1,
        Sucesso = 0,
        ParametrosFaltando = 1,
        ErroLogin = 2,
        ErroOEMIDInvalido = 4,
        ErroLimiteChamadasApi = 5,
        ErroLoginInexistente = 6,
        ErroUsuarioNaoAutorizado = 7,
        ErroSessaoInvalida = 9,
        ErroChallengeInvalido = 11
    }

    public enum AutoAuthLoginResponse
    {
        ErroRequisicao = -1,
        Sucesso = 0,
        ParametrosFaltando = 1,
        ErroLogin = 2,
        ErroLimiteChamadasApi = 5,
        ErroLoginInexistente = 6,
        ErroLimiteTentativas = 12
    }

    public enum AutoAuthLogoutResponse
    {
        ErroRequisicao = -1,
        Sucesso = 0,
        ErroNaoAutenticado = 2,
        ErroLimiteChamadasApi = 5
    }
}
