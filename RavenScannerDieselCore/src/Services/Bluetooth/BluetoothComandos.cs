/*
 * Defines the numeric result codes that scanner command calls return. A second namespace holds
 * ComandosBluetooth, whose members each carry a ComandoBT attribute with a command text and an
 * array of extra texts. Many of the result enums share one layout: Desconectou or Timeout below
 * zero, ErroBT at zero, Ok at one, and command-specific errors counting up from two. Enums that
 * break this layout are marked where they are declared, because code that compares against a fixed
 * number must use that enum's own values. FuncoesSuportadas is the only bit set here.
 */
using Raven.ScannerDiesel.Core.Services.Bluetooth;
using System;

namespace Raven.ScannerDiesel.Core.Services.Bluetooth
{
    /// <summary>
    /// Only ErroBT is given a value and the rest count up from it: Ok is 1, ErroSistemaConectado 2,
    /// ErroSincronizacao 3, ErroSenhaInvalida 4 and ErroLicencaInexistente 5.
    /// </summary>
    public enum LicencaUpdateResult
    {
        ErroBT = 0,
        Ok,
        ErroSistemaConectado,
        ErroSincronizacao,
        ErroSenhaInvalida,
        ErroLicencaInexistente
    }

    /// <summary>
    /// ErroBt is 0, and the unnumbered members that follow are Ok 1, OsciloscopioNaoInicializado 2
    /// and OsciloscopioOcupado 3.
    /// </summary>
    public enum OscCommandResult
    {
        ErroBt = 0,
        /// <summary>
        /// Resposta de comando enviado caso as informações sejam recebidas com sucesso
        /// </summary>
        Ok,
        /// <summary>
        /// O osciloscopio informa se não foi inicializado com o comando OSC_Start
        /// </summary>
        OsciloscopioNaoInicializado,
        /// <summary>
        /// O osciloscopio informa este status durante a captura de dados
        /// </summary>
        OsciloscopioOcupado
    }

    /// <summary>
    /// Desconectou is -1, below ErroBT at 0. A test such as result &gt; 0 therefore matches
    /// ErroAjusteNaoIniciado as well as Ok, so test for success by comparing with Ok.
    /// </summary>
    public enum CancelarAjusteResult
    {
        Desconectou = -1,
        ErroBT = 0,
        Ok = 1,
        ErroAjusteNaoIniciado = 2
    }

    /// <summary>
    /// Follows the layout of the listing results below, where 2 means not connected and 3 means the
    /// kernel is busy, and adds ErroLeituraInexistente at 4.
    /// </summary>
    public enum CfgLeituraResult
    {
        Desconectou = -1,
        ErroBT = 0,
        Ok = 1,
        ErroNaoConectado = 2,
        ErroKernelOcupado = 3,
        ErroLeituraInexistente = 4
    }

    public enum ListarAjustesResult
    {
        Desconectou = -1,
        ErroBT = 0,
        Ok = 1,
        ErroNaoConectado = 2,
        ErroKernelOcupado = 3
    }

    /// <summary>
    /// Breaks the common layout. Ok is 0 and ErroBT is -1, so a value of 1 here is
    /// ErroSistemaNaoCarregado, not success, and there is no Desconectou member.
    /// </summary>
    public enum ConectarResult
    {
        ErroBT = -1,
        Ok = 0,
        ErroSistemaNaoCarregado = 1,
        ErroJaConectado = 2,
        ErroFalhaConectar = 3,
        ErroCanalEmCurto = 4,
        ErroIgnicaoDesligada = 5
    }

    /// <summary>
    /// This enum and the four after it use the same numbers, -1 to 3; only the name at 2 changes.
    /// Casting a value from one to another by number lands on the matching member.
    /// </summary>
    public enum ListarLeiturasResult
    {
        Desconectou = -1,
        ErroBT = 0,
        Ok = 1,
        ErroSistemaNaoConectado = 2,
        ErroKernelOcupado = 3
    }

    public enum ListarAtuadoresResult
    {
        Desconectou = -1,
        ErroBT = 0,
        Ok = 1,
        ErroNaoConectado = 2,
        ErroKernelOcupado = 3
    }

    public enum ListarCodigoECUResult
    {
        Desconectou = -1,
        ErroBT = 0,
        Ok = 1,
        ErroNaoConectado = 2,
        ErroKernelOcupado = 3
    }

    public enum CfgLeituraAllResult
    {
        Desconectou = -1,
        ErroBT = 0,
        Ok = 1,
        ErroNaoConectado = 2,
        ErroKernelOcupado = 3
    }

    public enum ListarFalhasResult
    {
        Desconectou = -1,
        ErroBT = 0,
        Ok = 1,
        ErroNaoConectado = 2,
        ErroKernelOcupado = 3
    }

    /// <summary>
    /// This enum, ExcluirFalhasResult and IniciarAjusteResult extend the -1 to 3 layout with one
    /// command-specific error at 4.
    /// </summary>
    public enum UsarAtuadorResult
    {
        Desconectou = -1,
        ErroBT = 0,
        Ok = 1,
        ErroNaoConectado = 2,
        ErroKernelOcupado = 3,
        ErroAtuadorInexistente = 4
    }

    public enum ExcluirFalhasResult
    {
        Desconectou = -1,
        ErroBT = 0,
        Ok = 1,
        ErroNaoConectado = 2,
        ErroKernelOcupado = 3,
        ErroAoExcluir = 4
    }

    public enum IniciarAjusteResult
    {
        Desconectou = -1,
        ErroBT = 0,
        Ok = 1,
        ErroNaoConectado = 2,
        ErroKernelOcupado = 3,
        ErroAjusteInexistente = 4
    }

    /// <summary>
    /// Implicit numbering gives Ok 1, ErroConectado 2, ErroCodigoInvalido 3 and ErroJaLiberado 4.
    /// </summary>
    public enum LiberarBlocoResult
    {
        ErroBT = 0,
        Ok,
        ErroConectado,
        ErroCodigoInvalido,
        ErroJaLiberado
    }

    /// <summary>
    /// Only two outcomes: ErroBT at 0 and Ok at 1.
    /// </summary>
    public enum DesconectarResult
    {
        ErroBT = 0,
        Ok = 1
    }

    /// <summary>
    /// This enum and LicencaDataCheckResult match by name and number at 0 to 3 and at 5. Only 4
    /// differs: ErroSincronizacaoOscLiberado here, ErroLicencaInexistente there.
    /// </summary>
    public enum LicencaVerificarResult
    {
        ErroBT = 0,
        Ok = 1,
        ErroSistemaConectado = 2,
        ErroSincronizacao = 3,
        ErroSincronizacaoOscLiberado = 4,
        HardwareNaoSuportado = 5
    }

    public enum LicencaDataCheckResult
    {
        ErroBT = 0,
        Ok = 1,
        ErroSistemaConectado = 2,
        ErroSincronizacao = 3,
        ErroLicencaInexistente = 4,
        HardwareNaoSuportado = 5
    }

    /// <summary>
    /// Besides Ok, a reply can be SincroniaSugerida at 2; there is no Desconectou member.
    /// </summary>
    public enum RTCAtualResult
    {
        ErroBT = 0,
        Ok = 1,
        SincroniaSugerida = 2
    }

    /// <summary>
    /// Implicit values: Ok 1, ErroSistemaConectado 2, ErroSessaoAberta 3.
    /// </summary>
    public enum RTCSincStartResult
    {
        ErroBT = 0,
        Ok,
        ErroSistemaConectado,
        ErroSessaoAberta
    }

    /// <summary>
    /// Implicit values: Ok 1, ErroSistemaConectado 2, ErroSessaoNaoAtiva 3, ErroSenhaInvalida 4.
    /// </summary>
    public enum RTCSincUpdateResult
    {
        ErroBT = 0,
        Ok,
        ErroSistemaConectado,
        ErroSessaoNaoAtiva,
        ErroSenhaInvalida
    }

    /// <summary>
    /// Each member is a single bit from 1 to 16, so a set is their bitwise OR. For example, Leitura
    /// | Falha is 17, and you test for one function with (value &amp; Atuador) != 0.
    /// </summary>
    [Flags]
    public enum FuncoesSuportadas
    {
        Leitura = 1 << 0,
        CodigoECU = 1 << 1,
        Atuador = 1 << 2,
        Avancado = 1 << 3,
        Falha = 1 << 4
    }

    /// <summary>
    /// Ok is 1 and the errors run from 2 to 8; no member is negative.
    /// </summary>
    public enum SetarSistemaResult
    {
        ErroBT = 0,
        Ok = 1,
        ErroSistemaConectado = 2,
        ErroSistemaInexistente = 3,
        ErroSistemaNaoLiberado = 4,
        ErroDefeitoInterno = 5,
        ErroVersaoHardwareIncompativel = 6,
        ErroSincronizacao = 7,
        ErroBloqueado = 8
    }

    /// <summary>
    /// There is no Ok member. Positive values 1 to 3 report the mode found, while -2, -1 and 0 are
    /// the failure cases Timeout, Desconectou and ErroBt.
    /// </summary>
    public enum VerificaBootloaderResult
    {

        Timeout = -2,
        Desconectou = -1,
        ErroBt = 0,
        ModoNormal = 1,
        ModoBootloader = 2,
        ModoSistema = 3
    }
    /// <summary>
    /// ErroBT is 0, so the unnumbered Ok is 1 and ErroSistemaConectado is 2; Desconectou is -1.
    /// </summary>
    public enum VerificarBlocosLiberadosResult
    {
        Desconectou = -1,
        ErroBT = 0,
        Ok,
        ErroSistemaConectado
    }

    public enum AjusteSetResult
    {
        ErroBT = 0,
        Ok = 1
    }

    /// <summary>
    /// NaoPresenteNoCache at 2 is an outcome of its own, separate from the errors 3 to 5 after it.
    /// </summary>
    public enum ArquivoCacheLoadResult
    {
        ErroBT = 0,
        Ok = 1,
        NaoPresenteNoCache = 2,
        ErroScannerBloqueado = 3,
        ErroArquivoInconsistente = 4,
        ErroInterno = 5
    }

    public enum AutoTesteResult
    {
        ErroBT = 0,
        Ok = 1,
        ErroSistemaConectado = 2,
        ErroEncontrado = 3
    }

    public enum BootloaderStartResult
    {
        ErroBT = 0,
        Ok = 1
    }

    /// <summary>
    /// None takes -2, below Desconectou at -1, so default(IniciaModoBootloaderResult) is ErroBt at
    /// 0, not None.
    /// </summary>
    public enum IniciaModoBootloaderResult
    {
        None = -2,
        Desconectou = -1,
        ErroBt = 0,
        Ok = 1,
        ErroSistemaConectado = 2
    }

    /// <summary>
    /// Ok is 3 and the errors sit below it at 1 and 2, so test for success by equality with Ok, not
    /// by comparing with 0 or 1.
    /// </summary>
    public enum IniciaFirmwareSistemaResult
    {
        ErroBT = 0,
        ErroInstalandoFirmware = 1,
        ErroExecutarSistema = 2,
        Ok = 3
    }

    /// <summary>
    /// Here Ok is 0, and Cancelar at 1 and ErroLogin at 2 are the other outcomes.
    /// </summary>
    public enum FirewallResult
    {
        Ok = 0,
        Cancelar = 1,
        ErroLogin = 2
    }

    /// <summary>
    /// Implicit numbering after ErroBt gives Ok 1, CalibracaoPendente 2 and NaoSuportado 3.
    /// </summary>
    public enum OscCalibracaoResult
    {
        ErroBt = 0,
        /// <summary>
        /// Resposta de comando enviado caso a calibração foi feita com sucesso
        /// </summary>
        Ok,
        /// <summary>
        /// Recebido como resposta de uma requisição de status de calibração do osciloscopio
        /// </summary>
        CalibracaoPendente,
        /// <summary>
        /// Resposta de calibraçao caso a placa do osciloscopio não possui capacidade de calibrar
        /// </summary>
        NaoSuportado
    }

    public enum OscAutoCalibracaoResult
    {
        ErroBt = 0,
        /// <summary>
        /// Resposta de comando enviado caso a autocalibração foi feita com sucesso
        /// </summary>
        Ok = 1,
        /// <summary>
        /// Resposta da autocalibração caso tenha ocorrido algum erro ao executar o mesmo
        /// </summary>
        Erro = 2
    }

    /// <summary>
    /// Two members carry the Ok prefix, OkRun at 1 and OkStop at 2. Values 3 to 7 cover the other
    /// replies, including OsciloscopioInicializado and NaoSuportado.
    /// </summary>
    public enum OscStartResult
    {
        ErroBt = 0,
        OkRun = 1,
        OkStop = 2,
        ErroSistemaConectado = 3,
        ErroHardwareNaoInstalado = 4,
        ErroLicenca = 5,
        OsciloscopioInicializado = 6,
        NaoSuportado = 7
    }

    /// <summary>
    /// Ok is 1, ErroNaoInicializado is 2 and NaoSuportado is 3.
    /// </summary>
    public enum OscStopResult
    {
        ErroBt = 0,
        Ok = 1,
        ErroNaoInicializado = 2,
        NaoSuportado = 3
    }

    /// <summary>
    /// Apart from ErroBT at 0, the values report a mode rather than Ok: PromiscuoOn at 1 or
    /// PromiscouOff at 2.
    /// </summary>
    public enum PromiscuoConectarResult
    {
        ErroBT = 0,
        PromiscuoOn = 1,
        PromiscouOff = 2
    }

    public enum PromiscuoSetResult
    {
        ErroBT = 0,
        Ok = 1
    }

    /// <summary>
    /// Ok is 0, so default(RespostaMsgBox) reads as Ok.
    /// </summary>
    public enum RespostaMsgBox
    {
        Ok = 0,
        Sim = 1,
        Nao = 2
    }
}

namespace Raven.ScannerDiesel.Core.Services
{
    /// <summary>
    /// Every member carries a ComandoBT attribute with a text and a string array. Values run
    /// consecutively from Invalido at -1 to EvneliaBloquear at 79, so a number outside that range
    /// names no command.
    /// </summary>
    public enum ComandosBluetooth
    {
        [ComandoBT("--Comando Invalido--", new string[] { })]
        Invalido = -1,
        [ComandoBT("*Modo Bootloader*", new string[] { })]
        ModoBootloader = 0,
        /// <summary>
        /// Ping is the only member with several extra texts, five of them. OscBinC has one, and
        /// every other array is empty.
        /// </summary>
        [ComandoBT("Ping",
            new string[]
            {
                "Ping_Normal",
                "Ping_Boot",
                "Ping_Main",
                "Ping_Sist",
                "Ping_OCS"
            }
        )]
        Ping = 1,
        [ComandoBT("Reset", new string[] { })]
        Reset = 2,
        [ComandoBT("Scanner_ID", new string[] { })]
        ScannerID = 3,
        [ComandoBT("Versao", new string[] { })]
        Versao = 4,
        [ComandoBT("Sistema_Set", new string[] { })]
        SistemaSet = 5,
        [ComandoBT("Conectar", new string[] { })]
        Conectar = 6,
        [ComandoBT("Desconectar", new string[] { })]
        Desconectar = 7,
        [ComandoBT("Listar_Leituras", new string[] { })]
        ListarLeituras = 8,
        [ComandoBT("CfgLeitura", new string[] { })]
        CfgLeitura = 9,
        [ComandoBT("CfgLeituraAll", new string[] { })]
        CfgLeituraAll = 10,
        /// <summary>
        /// The attached text is Lt, not the member name URCLt. Texts and names differ on many
        /// members, so read a command's text from its attribute rather than building it from the
        /// enum name.
        /// </summary>
        [ComandoBT("Lt", new string[] { })]
        URCLt = 11,
        [ComandoBT("Listar_Atuadores", new string[] { })]
        ListarAtuadores = 12,
        [ComandoBT("CfgAtuador", new string[] { })]
        CfgAtuador = 13,
        [ComandoBT("Listar_Cod_ECU", new string[] { })]
        ListarCodECU = 14,
        [ComandoBT("Erase", new string[] { })]
        Erase = 15,
        [ComandoBT("Listar_Falhas", new string[] { })]
        ListarFalhas = 16,
        [ComandoBT("Bloco_Liberar", new string[] { })]
        BlocoLiberar = 17,
        [ComandoBT("Bloco_Verificar", new string[] { })]
        BlocoVerificar = 18,
        [ComandoBT("Bootloader", new string[] { })]
        Bootloader = 19,
        [ComandoBT("Bootloader_Start", new string[] { })]
        BootloaderStart = 20,
        [ComandoBT("FW_Update", new string[] { })]
        FWUpdate = 21,
        [ComandoBT("URC", new string[] { })]
        URC = 22,
        [ComandoBT("Listar_Ajustes", new string[] { })]
        ListarAjustes = 23,
        [ComandoBT("Ajuste_Iniciar", new string[] { })]
        AjusteIniciar = 24,
        [ComandoBT("Ajuste_Cancelar", new string[] { })]
        AjusteCancelar = 25,
        [ComandoBT("Ajuste", new string[] { })]
        Ajuste = 26,

        [ComandoBT("AutoTeste", new string[] { })]
        AutoTeste = 27,
        [ComandoBT("RTC_Atual", new string[] { })]
        RTCAtual = 28,
        [ComandoBT("RTC_Sinc_Start", new string[] { })]
        RTCSincStart = 29,
        [ComandoBT("RTC_Sinc_Update", new string[] { })]
        RTCSincUpdate = 30,
        [ComandoBT("Licenca_Update", new string[] { })]
        LicencaUpdate = 31,
        /// <summary>
        /// This constructor form passes true before the array. The form appears only here and on
        /// LicencaDataCheck, OscStart and OscStop.
        /// </summary>
        [ComandoBT("Licenca_Verificar", true, new string[] { })]
        LicencaVerificar = 32,
        [ComandoBT("Licenca_DataCheck", true, new string[] { })]
        LicencaDataCheck = 33,
        [ComandoBT("Firewall", new string[] { })]
        Firewall = 34,
        [ComandoBT("Retorno", new string[] { })]
        Retorno = 35,

        //Comandos do Osciloscopio===============
        [ComandoBT("OSC_ERROR", new string[] { })]
        OscError = 36,
        [ComandoBT("OSC_Config", new string[] { })]
        OscConfig = 37,
        [ComandoBT("OSC_ConURC", new string[] { })]
        OscConUrc = 38,
        [ComandoBT("OSC_BinP", new string[] { })]
        OscBinP = 39,
        [ComandoBT("OSC_BinU", new string[] { })]
        OscBinU = 40,
        [ComandoBT("OSC_BinS", new string[] { })]
        OscBinS = 41,
        [ComandoBT("OSC_BinC", new string[] { "C" })]
        OscBinC = 42,
        [ComandoBT("OSC_BinCError", new string[] { })]
        OscBinCError = 43,
        [ComandoBT("OSC_Start", true, new string[] { })]
        OscStart = 44,
        [ComandoBT("OSC_Stop", true, new string[] { })]
        OscStop = 45,
        [ComandoBT("OSC_StatusCal", new string[] { })]
        OscStatusCal = 46,
        [ComandoBT("OSC_RunStop", new string[] { })]
        OscRunStop = 47,
        [ComandoBT("OSC_Single", new string[] { })]
        OscSingle = 48,
        [ComandoBT("OSC_AutoSet", new string[] { })]
        OscAutoSet = 49,
        [ComandoBT("OSC_Tempo_MudaEscala", new string[] { })]
        OscTempoMudaEscala = 50,
        [ComandoBT("OSC_Tempo_Horizontal", new string[] { })]
        OscTempoHorizontal = 51,
        /// <summary>
        /// This text, like the four OSC_CH{0} entries after it, holds a {0} composite-format
        /// placeholder, so it is a format template rather than literal command text.
        /// </summary>
        [ComandoBT("OSC_CH{0}_MudaAcoplamento", new string[] { })]
        OscCHXMudaAcoplamento = 52,
        [ComandoBT("OSC_CH{0}_MudaAutoRange", new string[] { })]
        OscCHXMudaAutoRange = 53,
        [ComandoBT("OSC_CH{0}_MudaEscala", new string[] { })]
        OscCHXMudaEscala = 54,
        [ComandoBT("OSC_CH{0}_MudaDetecPico", new string[] { })]
        OscCHXMudaDetecPico = 55,
        [ComandoBT("OSC_CH{0}_MudaFiltro", new string[] { })]
        OscCHXMudaFiltro = 56,
        [ComandoBT("OSC_Trigger_Force", new string[] { })]
        OscTriggerForce = 57,
        [ComandoBT("OSC_Trigger_MudaTipo", new string[] { })]
        OscTriggerMudaTipo = 58,
        [ComandoBT("OSC_Trigger_MudaModo", new string[] { })]
        OscTriggerMudaModo = 59,
        [ComandoBT("OSC_Trigger_MudaQuandoPulso", new string[] { })]
        OscTriggerMudaQuandoPulso = 60,
        [ComandoBT("OSC_Trigger_MudaInclinacao", new string[] { })]
        OscTriggerMudaInclinacao = 61,
        [ComandoBT("OSC_Trigger_ExtMudaAcoplamento", new string[] { })]
        OscTriggerExtMudaAcoplamento = 62,
        [ComandoBT("OSC_Trigger_Nivel", new string[] { })]
        OscTriggerNivel = 63,
        [ComandoBT("OSC_Trigger_Length", new string[] { })]
        OscTriggerLength = 64,
        [ComandoBT("OSC_Trigger_Canal", new string[] { })]
        OscTriggerCanal = 65,
        [ComandoBT("OSC_TelaMais", new string[] { })]
        OscTelaMais = 66,
        [ComandoBT("OSC_TelaMenos", new string[] { })]
        OscTelaMenos = 67,
        [ComandoBT("OSC_CanalPosURC", new string[] { })]
        OscCanalPosUrc = 68,
        [ComandoBT("OSC_Calibra0V", new string[] { })]
        OscCalibra0V = 69,
        [ComandoBT("Arquivo_CacheLoad", new string[] { })]
        ArquivoCacheLoad = 70,
        [ComandoBT("Arquivo_Update", new string[] { })]
        ArquivoUpdate = 71,
        [ComandoBT("Arquivo_Executar", new string[] { })]
        ArquivoExecutar = 72,
        [ComandoBT("Arquivo_Interromper", new string[] { })]
        ArquivoInterromper = 73,
        [ComandoBT("Arquivo_LimpaCache", new string[] { })]
        ArquivoLimpaCache = 74,
        [ComandoBT("SistAPP_Started", new string[] { })]
        SistAppStarted = 75,
        [ComandoBT("MainAPP_Started", new string[] { })]
        MainAppStarted = 76,
        [ComandoBT("Promiscuo_Conectar", new string[] { })]
        PromiscuoConectar = 77,
        [ComandoBT("Promiscuo_Set", new string[] { })]
        PromiscuoSet = 78,
        [ComandoBT("Evnelia_Bloquear", new string[] { })]
        EvneliaBloquear = 79
    }
}
