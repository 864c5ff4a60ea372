/*
 * Holds the command names exchanged with the scanner as string constants, so senders and the
 * simulator's replies share one spelling. The value, not the C# identifier, is what travels: 14 of
 * the 20 values join words with an underscore that the identifiers drop, apart from
 * MainAPP_Started.
 */
namespace Raven.Constantes.BluetoothCore
{
    /// <summary>
    /// Command names as they go over the link (the names of the ComandoBT attributes of
    /// ComandosBluetooth); the simulator replies under these.
    /// </summary>
    public static class BluetoothCommands
    {
        /// <summary>
        /// No value contains '=' or a line break, which keeps each usable as the command part of a
        /// "Cmd=args" line.
        /// </summary>
        public const string PingNormal = "Ping_Normal";
        public const string Versao = "Versao";
        public const string ScannerID = "Scanner_ID";
        public const string BlocoVerificar = "Bloco_Verificar";
        public const string SistemaSet = "Sistema_Set";
        public const string Conectar = "Conectar";
        public const string Desconectar = "Desconectar";
        public const string ListarLeituras = "Listar_Leituras";
        public const string CfgLeitura = "CfgLeitura";
        public const string CfgLeituraAll = "CfgLeituraAll";
        public const string ListarFalhas = "Listar_Falhas";
        public const string ListarAtuadores = "Listar_Atuadores";
        public const string CfgAtuador = "CfgAtuador";
        public const string ListarAjustes = "Listar_Ajustes";
        public const string AjusteIniciar = "Ajuste_Iniciar";
        public const string AjusteCancelar = "Ajuste_Cancelar";
        public const string LicencaUpdate = "Licenca_Update";
        public const string LicencaDataCheck = "Licenca_DataCheck";
        public const string ArquivoInterromper = "Arquivo_Interromper";
        public const string MainAPP_Started = "MainAPP_Started";
    }
}
