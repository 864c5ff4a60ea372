/*
 * Keeps the app's persistent settings as typed properties over a small set of abstract load and
 * save primitives that a platform subclass implements for strings, secure strings, bools,
 * versions, dates, ints, floats and GUIDs. Each property pairs one storage key with a fallback
 * value and re-reads storage on every get, since this class caches nothing. Collection settings
 * are stored as JSON text; their getters swallow parse failures and return an empty read-only
 * collection, except the release-code list, which returns null. A few getters do more than read:
 * the install ID writes itself on first use, and the auto-auth flag derives its fallback from the
 * stored password.
 */
using System;
using System.Collections.Generic;
using System.Text;
using NLog;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Utils;
using System.Linq;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace Raven.ScannerDiesel.Core.Services
{
    /// <summary>
    /// Settings base class with no state of its own; every value lives in whatever store the
    /// subclass's load and save methods use, so two instances over the same store see the same
    /// values.
    /// </summary>
    public abstract class SettingsService : IService
    {
        /// <summary>
        /// One logger shared by all instances; only the JSON collection getters use it, to warn
        /// when stored text cannot be parsed.
        /// </summary>
        private static readonly Logger logger = LogManager.GetLogger(typeof(SettingsService).FullName);

        /// <summary>
        /// Acceptance marker written by LicencaAceita; only a stored value equal to this exact
        /// string reads as accepted.
        /// </summary>
        private const string VersaoLicencaAceita = "2";

        /// <summary>
        /// The string values of these constants are the names under which data is persisted.
        /// Changing a value leaves the old entry unread and makes the property fall back to its
        /// default.
        /// </summary>
        protected const string UpdateUrlKey = "UpdateUrl";
        protected const string UrlBaseKey = "UrlBase";
        protected const string UrlApiCentralClienteKey = "UrlApiCentralCliente";
        protected const string UrlEstatisticasKey = "UrlEstatisticas";
        protected const string UrlApiDiagnosticoKey = "UrlApiDiagnostico";
        protected const string UrlLojaKey = "UrlLoja";

        /// <summary>
        /// Identity and hardware-pairing keys.
        /// </summary>
        protected const string InstallIDKey = "InstallID";
        protected const string VersaoBancoDeDadosKey = "VersaoBancoDeDados";
        protected const string SerialScannerKey = "SerialScanner";
        protected const string BluetoothAddressKey = "BluetoothAddress";

        /// <summary>
        /// Licensing and release-code keys; LicencaAceitaKey's stored name carries a suffix that
        /// the property name lacks.
        /// </summary>
        protected const string BlocosLiberadosKey = "BlocosLiberados";
        protected const string SistemasLiberadosKey = "SistemasLiberados";
        protected const string OsciloscopioLiberadoKey = "OsciloscopioLiberado";
        protected const string VerificacaoDeBlocosKey = "VerificacaoDeBlocos";
        protected const string UltimoUsoKey = "UltimoUso";
        protected const string LicencaAceitaKey = "LicencaAceitaV2";
        protected const string CodigoDisponivelKey = "CodigoDisponivel";
        protected const string UltimosCodigosKey = "UltimosCodigos";
        protected const string TokenAcessoKey = "TokenAcesso";
        protected const string LeiturasFavoritasKey = "LeiturasFavoritas";

        /// <summary>
        /// Last plate and mileage typed into a report, so the form can be pre-filled.
        /// </summary>
        protected const string UltimoValorPlacaRelatorioKey = "UltimoValorPlacaRelatorio";
        protected const string UltimoValorKMRelatorioKey = "UltimoValorKMRelatorio";

        /// <summary>
        /// Workshop details, then auto-authentication credentials and tokens.
        /// </summary>
        protected const string NomeOficinaKey = "NomeOficina";
        protected const string EnderecoOficinaKey = "EnderecoOficina";
        protected const string CidadeOficinaKey = "CidadeOficina";
        protected const string EstadoOficinaKey = "EstadoOficina";
        protected const string TelefoneOficinaKey = "TelefoneOficina";
        /// <summary>
        /// The user and password keys are read and written only through the secure string
        /// primitives, never the plain ones.
        /// </summary>
        protected const string AutoAuth_UsuarioKey = "AutoAuth_Usuario";
        protected const string AutoAuth_SenhaKey = "AutoAuth_Senha";
        protected const string AutoAuth_UsarStagingKey = "AutoAuth_UsarStaging";
        protected const string UsarAutoAuthKey = "UsarAutoAuth";
        protected const string PermitirAutoAuthKey = "PermitirAutoAuth";
        protected const string Stellantis_RefreshTokenKey = "Stellantis_RefreshToken";

        /// <summary>
        /// Chart appearance keys for the oscilloscope view.
        /// </summary>
        protected const string OpacidadeGridKey = "OpacidadeGrid";
        protected const string TemaGraficoKey = "TemaGrafico";
        protected const string EspessuraLinhaCanalKey = "EspessuraLinhaCanal";

        /// <summary>
        /// Trigger configuration keys.
        /// </summary>
        protected const string TriggerTensaoKey = "TriggerTensao";
        protected const string TriggerTipoKey = "TriggerTipo";
        protected const string TriggerModoKey = "TriggerModo";
        protected const string TriggerCanalSelecionadoKey = "TriggerCanalSelecionado";
        protected const string TriggerInclinacaoDescidaKey = "TriggerInclinacaoDescida";
        protected const string TriggerExibirLinhasKey = "TriggerExibirLinhas";

        /// <summary>
        /// Shared time-base key; the channel keys that follow are repeated per channel.
        /// </summary>
        protected const string TempoEscalaKey = "TempoEscala";

        /// <summary>
        /// Channels 1 and 2 each have eight keys, including peak detection and peak filter.
        /// </summary>
        protected const string Ch1EscalaKey = "Ch1Escala";
        protected const string Ch1InverterKey = "Ch1Inverter";
        protected const string Ch1AcoplamentoCAKey = "Ch1AcoplamentoCA";
        protected const string Ch1PosicaoKey = "Ch1Posicao";
        protected const string Ch1AtenuacaoModoKey = "Ch1AtenuacaoModo";
        protected const string Ch1AtenuacaoKey = "Ch1Atenuacao";
        protected const string Ch1DetectaPicoKey = "Ch1DetectaPico";
        protected const string Ch1FiltroPicoKey = "Ch1FiltroPico";

        protected const string Ch2EscalaKey = "Ch2Escala";
        protected const string Ch2InverterKey = "Ch2Inverter";
        protected const string Ch2AcoplamentoCAKey = "Ch2AcoplamentoCA";
        protected const string Ch2PosicaoKey = "Ch2Posicao";
        protected const string Ch2AtenuacaoModoKey = "Ch2AtenuacaoModo";
        protected const string Ch2AtenuacaoKey = "Ch2Atenuacao";
        protected const string Ch2DetectaPicoKey = "Ch2DetectaPico";
        protected const string Ch2FiltroPicoKey = "Ch2FiltroPico";

        /// <summary>
        /// Channel 3 has six keys: no peak detection or peak filter entry exists for it, and no
        /// property reads one.
        /// </summary>
        protected const string Ch3EscalaKey = "Ch3Escala";
        protected const string Ch3InverterKey = "Ch3Inverter";
        protected const string Ch3AcoplamentoCAKey = "Ch3AcoplamentoCA";
        protected const string Ch3PosicaoKey = "Ch3Posicao";
        protected const string Ch3AtenuacaoModoKey = "Ch3AtenuacaoModo";
        protected const string Ch3AtenuacaoKey = "Ch3Atenuacao";

        /// <summary>
        /// Measurement cursor keys.
        /// </summary>
        protected const string CursorExibirAmplitudeKey = "CursorExibirAmplitude";
        protected const string CursorExibirTempoKey = "CursorExibirTempo";
        protected const string CursorOrigemKey = "CursorOrigem";
        protected const string Cursor1PosicaoAmplitudeKey = "Cursor1PosicaoAmplitude";
        protected const string Cursor2PosicaoAmplitudeKey = "Cursor2PosicaoAmplitude";
        protected const string Cursor1PosicaoTempoKey = "Cursor1PosicaoTempo";
        protected const string Cursor2PosicaoTempoKey = "Cursor2PosicaoTempo";

        /// <summary>
        /// Screen count and compression test keys.
        /// </summary>
        protected const string TelasQuantidadeKey = "TelasQuantidade";
        protected const string TesteCompressaoModoKey = "TesteCompressaoModo";
        protected const string TesteCompressaoExibirGuiaKey = "TesteCompressaoExibirGuia";
        protected const string TesteCompressaoQtdCilindroKey = "TesteCompressaoQtdCilindro";
        protected const string TesteCompressaoEscalaCorrenteKey = "TesteCompressaoEscalaCorrente";
        protected const string TesteCompressaoModoAmpKey = "TesteCompressaoModoAmp";
        protected const string AjudaTesteCompressaoAtivaKey = "AjudaTesteCompressaoAtiva";

        /// <summary>
        /// Connection and debug keys; PosicaoJanelaKey's stored name differs from the constant name
        /// and is further suffixed per machine by PosicaoJanela.
        /// </summary>
        protected const string UsarInsecureRfcommSocketKey = "UsarInsecureRfcommSocket";
        protected const string UltimoSistemaDebugKey = "UltimoSistemaDebug";
        protected const string CaminhoFirmwareKey = "CaminhoFirmware";
        protected const string PosicaoJanelaKey = "PosicaoJanelaDebug";

        /// <summary>
        /// Protected and empty, because all behaviour comes from the subclass's storage primitives.
        /// </summary>
        protected SettingsService()
        {
        }

        // Acesso atravez da plataforma
        public abstract TipoSO Sistema { get; }

        /// <summary>
        /// Secure variant of the string pair, used only for the auto-auth user name and password.
        /// </summary>
        protected abstract string LoadSecureStringSetting(string key, string padrao = null);
        protected abstract void SaveSecureStringSetting(string key, string valor);

        /// <summary>
        /// Each Load takes a fallback (padrao) that the property passes in; the defaults declared
        /// here apply when a call goes through these base declarations without one.
        /// </summary>
        protected abstract string LoadStringSetting(string key, string padrao = null);
        protected abstract void SaveStringSetting(string key, string valor);

        protected abstract bool LoadBoolSetting(string key, bool padrao = false);
        protected abstract void SaveBoolSetting(string key, bool valor);

        /// <summary>
        /// LoadVersionSetting defaults to null, so callers that need a non-null version must pass
        /// their own fallback, as VersaoBancoDeDados does.
        /// </summary>
        protected abstract Version LoadVersionSetting(string key, Version padrao = null);
        protected abstract void SaveVersionSetting(string key, Version valor);

        /// <summary>
        /// The DateTime and Guid loads have no default in the abstract signature; the one-argument
        /// overloads below supply it.
        /// </summary>
        protected abstract DateTime LoadDateTimeSetting(string key, DateTime padrao);
        protected abstract void SaveDateTimeSetting(string key, DateTime valor);

        protected abstract int LoadIntSetting(string key, Int32 padrao = 0);
        protected abstract void SaveIntSetting(string key, Int32 valor);

        protected abstract float LoadFloatSetting(string key, float padrao = 0);
        protected abstract void SaveFloatSetting(string key, float valor);

        /// <summary>
        /// Guid pair used only by InstallID.
        /// </summary>
        protected abstract Guid LoadGuidSetting(string key, Guid padrao);
        protected abstract void SaveGuidSetting(string key, Guid valor);

        /// <summary>
        /// Supplies DateTime.MinValue as the fallback, so a date never saved reads as MinValue;
        /// VerificacaoDeBlocos and UltimoUso rely on this.
        /// </summary>
        protected DateTime LoadDateTimeSetting(string key)
        {
            return LoadDateTimeSetting(key, DateTime.MinValue);
        }

        /// <summary>
        /// Supplies Guid.Empty as the fallback, which InstallID treats as "not yet created".
        /// </summary>
        protected Guid LoadGuidSetting(string key)
        {
            return LoadGuidSetting(key, Guid.Empty);
        }

        /// <summary>
        /// Lazily created install identifier: the first read both generates and saves it, so later
        /// reads return the same GUID.
        /// </summary>
        public Guid InstallID
        {
            get
            {
                var guid = this.LoadGuidSetting(InstallIDKey);
                // Guid.Empty doubles as "absent": a missing entry, or one stored as all zeros,
                // causes a fresh GUID to be generated and saved.
                if (guid == Guid.Empty)
                {
                    guid = Guid.NewGuid();
                    this.SaveGuidSetting(InstallIDKey, guid);
                }
                return guid;
            }
        }

        public Version VersaoBancoDeDados
        {
            get { return LoadVersionSetting(VersaoBancoDeDadosKey, new Version(0, 0, 0, 0)); }
            set { SaveVersionSetting(VersaoBancoDeDadosKey, value); }
        }

        /// <summary>
        /// Read-only flag under a literal key with no constant; nothing in this class writes it, so
        /// it stays false unless the store already holds a value.
        /// </summary>
        public bool Ativar0300 { get { return this.LoadBoolSetting("Ativar0300", false); } }

        /// <summary>
        /// Fixed constants such as App are not stored; they do not read the settings store.
        /// </summary>
        public TipoApp App { get { return TipoApp.ScannerDiesel; } }

        /// <summary>
        /// Defaults to 0 when no serial has been stored.
        /// </summary>
        public int SerialScanner
        {
            get { return LoadIntSetting(SerialScannerKey, 0); }
            set { SaveIntSetting(SerialScannerKey, value); }
        }

        /// <summary>
        /// Defaults to an empty string rather than null, so callers can test it with
        /// string.IsNullOrEmpty alone.
        /// </summary>
        public String BluetoothAddress
        {
            get { return LoadStringSetting(BluetoothAddressKey, string.Empty); }
            set { SaveStringSetting(BluetoothAddressKey, value); }
        }

        /// <summary>
        ///Retorna o identificar dos sistemas liberados por bloco
        /// Caso o bloco não seja encontrato é necessário ver e é licensiado
        /// ou não presente a necessitar de licença
        /// </summary>
        public IDictionary<int, bool> BlocosLiberados
        {
            // Returns a read-only wrapper, so callers cannot add or change entries in place; to
            // change the set, build a new dictionary and assign it through the setter.
            get
            {
                // A null fallback lets the getter tell "never saved" apart from saved text.
                var str = LoadStringSetting(BlocosLiberadosKey, null);
                try
                {
                    // Only null skips parsing here; any other text, even empty or blank, is handed
                    // to Deserialize, and an exception from it is caught below.
                    if (str != null)
                        return new ReadOnlyDictionary<int, bool>(str.Deserialize<Dictionary<int, bool>>());

                }
                catch
                {
                    logger.Warn("Falha ao carregar blocos liberados");
                }
                // Reached both when nothing is stored and when parsing failed, so callers always
                // receive a dictionary, never null.
                return new ReadOnlyDictionary<int, bool>(new Dictionary<int, bool>());
            }
            // Replaces the whole stored map with the serialized form of the given dictionary.
            set { SaveStringSetting(BlocosLiberadosKey, value.Serialize()); }
        }

        /// <summary>
        /// Retorna a lista de sistemas que foram desbloqueados após a liberação do código
        /// </summary>
        public IDictionary<SistemaLiberacao, DadosLiberacao> SistemasLiberados
        {
            // Same shape as BlocosLiberados, but blank or whitespace-only text is treated as
            // absent and is not parsed.
            get
            {
                var str = LoadStringSetting(SistemasLiberadosKey, null);
                try
                {
                    // IsNullOrWhiteSpace avoids calling Deserialize on empty text; a parse error
                    // still falls through to the empty map.
                    if (!string.IsNullOrWhiteSpace(str))
                        return new ReadOnlyDictionary<SistemaLiberacao, DadosLiberacao>(str.Deserialize<Dictionary<SistemaLiberacao, DadosLiberacao>>());

                }
                catch
                {
                    logger.Warn("Falha ao carregar sistemas liberados");
                }
                return new ReadOnlyDictionary<SistemaLiberacao, DadosLiberacao>(new Dictionary<SistemaLiberacao, DadosLiberacao>());
            }
            // Writes the whole dictionary; there is no per-entry update.
            set { SaveStringSetting(SistemasLiberadosKey, value.Serialize()); }
        }

        /// <summary>
        /// Favourite reading identifiers kept as a JSON list of ints; the getter hands back a
        /// read-only copy or an empty one.
        /// </summary>
        public IList<int> LeiturasFavoritas
        {
            get
            {
                var str = LoadStringSetting(LeiturasFavoritasKey, null);
                try
                {
                    // AsReadOnly stops callers from adding to the returned list; edit a copy and
                    // assign it back through the setter to persist a change.
                    if (!string.IsNullOrWhiteSpace(str))
                        return str.Deserialize<List<int>>().AsReadOnly();
                }
                catch
                {
                    logger.Warn("Falha ao carregar leturas favoritas");
                }
                // Returned for missing, blank or unparsable text, so a corrupt entry reads as "no
                // favourites" with only a warning logged.
                return new List<int>().AsReadOnly();
            }
            set { SaveStringSetting(LeiturasFavoritasKey, value.Serialize()); }
        }

        /// <summary>
        /// Both report fields default to an empty string, so a new install shows blank inputs.
        /// </summary>
        public string UltimoValorPlacaRelatorio
        {
            get { return LoadStringSetting(UltimoValorPlacaRelatorioKey, string.Empty); }
            set { SaveStringSetting(UltimoValorPlacaRelatorioKey, value); }
        }

        public string UltimoValorKMRelatorio
        {
            get { return LoadStringSetting(UltimoValorKMRelatorioKey, string.Empty); }
            set { SaveStringSetting(UltimoValorKMRelatorioKey, value); }
        }

        /// <summary>
        /// Indica se o osciloscopio já foi liberado
        /// </summary>
        public Boolean OsciloscopioLiberado
        {
            get { return LoadBoolSetting(OsciloscopioLiberadoKey, false); }
            set { SaveBoolSetting(OsciloscopioLiberadoKey, value); }
        }

        /// <summary>
        /// Both timestamps read as DateTime.MinValue when never saved, through the one-argument
        /// overload.
        /// </summary>
        public DateTime VerificacaoDeBlocos
        {
            get { return LoadDateTimeSetting(VerificacaoDeBlocosKey); }
            set { SaveDateTimeSetting(VerificacaoDeBlocosKey, value); }
        }

        public DateTime UltimoUso
        {
            get { return LoadDateTimeSetting(UltimoUsoKey); }
            set { SaveDateTimeSetting(UltimoUsoKey, value); }
        }

        /// <summary>
        /// Stored value wins; otherwise the built-in address. The extension and node name below are
        /// fixed constants and are not read from storage.
        /// </summary>
        public string UpdateUrl => LoadStringSetting(UpdateUrlKey, "https://www.updates.example/update/");

        public String UpdateExtension => ".osdu";

        public string UpdateNodeName => "ScannerDieselUpdateInfo";

        /// <summary>
        /// Decodes 32 bytes starting at offset 96 of BluetoothService.Values as ASCII; if the
        /// sequence holds fewer than 128 bytes, Take returns only what remains and the string is
        /// shorter.
        /// </summary>
        public string ZipPassword => Encoding.ASCII.GetString(BluetoothService.Values.Skip(96).Take(32).ToArray());

        /// <summary>
        /// Like UpdateUrl, each web back end's address is read from a stored value when there is
        /// one, else the built-in address is used.
        /// </summary>
        public string UrlBase => LoadStringSetting(UrlBaseKey, "https://www.scanner-portal.example");

        /// <summary>
        /// Each of these addresses follows the rule in UrlBase's comment: a stored override if
        /// present, else the literal.
        /// </summary>
        public string UrlApiCentralCliente => LoadStringSetting(UrlApiCentralClienteKey, "https://www.clientportal.example/api/cliente");

        public string UrlEstatisticas => LoadStringSetting(UrlEstatisticasKey, "https://stats.telemetry-service.example/api/stats");

        public string UrlApiDiagnostico => LoadStringSetting(UrlApiDiagnosticoKey, "https://www.diagnostics-portal.example/api/");

        /// <summary>
        /// Store page address; read the same way, with a stored override taking precedence.
        /// </summary>
        public string UrlLoja => LoadStringSetting(UrlLojaKey, "https://play.google.com/store/apps/details");

        /// <summary>
        /// Built by plain concatenation, so UrlBase must be stored without a trailing slash to give
        /// a single "/" before "api".
        /// </summary>
        public string ApiUrlBase => UrlBase + "/api";

        /// <summary>
        /// Indica se a licença já foi aceita anteriormente
        /// </summary>
        public Boolean LicencaAceita
        {
            // True only when the stored text equals VersaoLicencaAceita; missing (null), "0" or
            // any other value reads as not accepted. Changing that constant makes every existing
            // acceptance read false.
            get { return LoadStringSetting(LicencaAceitaKey, null) == VersaoLicencaAceita; }
            // Setting false stores "0", not an empty value, which then fails the equality test
            // above.
            set { SaveStringSetting(LicencaAceitaKey, value ? VersaoLicencaAceita : "0"); }
        }

        public Boolean CodigoDisponivel
        {
            get { return this.LoadBoolSetting(CodigoDisponivelKey, false); }
            set { this.SaveBoolSetting(CodigoDisponivelKey, value); }
        }

        /// <summary>
        /// Unlike the other JSON-backed collections, this one returns null, not an empty list, when
        /// nothing usable is stored, and returns a mutable List that is not written back unless
        /// reassigned.
        /// </summary>
        public List<CodigoLiberacao> UltimosCodigos
        {
            get
            {
                try
                {
                    var strJSON = this.LoadStringSetting(UltimosCodigosKey, string.Empty);
                    // Empty text is what the setter stores for null, so null round-trips as null.
                    if (string.IsNullOrWhiteSpace(strJSON))
                        return null;
                    // Uses JsonConvert directly instead of the Deserialize extension the other
                    // collections use.
                    return JsonConvert.DeserializeObject<List<CodigoLiberacao>>(strJSON);
                }
                catch
                {
                    // A parse failure also yields null, with nothing logged, so callers cannot
                    // tell corrupt data from absent data.
                    return null;
                }
            }
            set
            {
                // Null is stored as an empty string rather than removed, matching the blank check
                // in the getter.
                var strJSON = value == null ? string.Empty : JsonConvert.SerializeObject(value);
                this.SaveStringSetting(UltimosCodigosKey, strJSON);
            }
        }

        /// <summary>
        /// Access and refresh tokens are plain strings with a null fallback, so a missing token
        /// reads as null.
        /// </summary>
        public string TokenAcesso
        {
            get { return this.LoadStringSetting(TokenAcessoKey, null); }
            set { this.SaveStringSetting(TokenAcessoKey, value); }
        }

        /// <summary>
        /// Workshop fields fall back to built-in placeholder text, so a report shows something even
        /// before the user fills them in.
        /// </summary>
        public string NomeOficina
        {
            get { return this.LoadStringSetting(NomeOficinaKey, "Oficina Exemplo Ltda"); }
            set { this.SaveStringSetting(NomeOficinaKey, value); }
        }

        public string EnderecoOficina
        {
            get { return this.LoadStringSetting(EnderecoOficinaKey, "Rua Exemplo, 100"); }
            set { this.SaveStringSetting(EnderecoOficinaKey, value); }
        }

        public string CidadeOficina
        {
            get { return this.LoadStringSetting(CidadeOficinaKey, "São Paulo"); }
            set { this.SaveStringSetting(CidadeOficinaKey, value); }
        }

        public string EstadoOficina
        {
            get { return this.LoadStringSetting(EstadoOficinaKey, "SP"); }
            set { this.SaveStringSetting(EstadoOficinaKey, value); }
        }

        /// <summary>
        /// The state whose own makers are listed (Montadora.Estadual); none set lists the makers
        /// that every state has.
        /// </summary>
        public string Estado
        {
            // Read-only, under a literal key with no constant, and null when never set.
            get { return this.LoadStringSetting("Estado", null); }
        }

        public string TelefoneOficina
        {
            get { return this.LoadStringSetting(TelefoneOficinaKey, "(00) 0000-0000"); }
            set { this.SaveStringSetting(TelefoneOficinaKey, value); }
        }

        /// <summary>
        /// Credentials go through the secure primitives and fall back to an empty string, which
        /// UsarAutoAuth tests.
        /// </summary>
        public string AutoAuth_Usuario
        {
            get { return this.LoadSecureStringSetting(AutoAuth_UsuarioKey, ""); }
            set { this.SaveSecureStringSetting(AutoAuth_UsuarioKey, value); }
        }

        public string AutoAuth_Senha
        {
            get { return this.LoadSecureStringSetting(AutoAuth_SenhaKey, ""); }
            set { this.SaveSecureStringSetting(AutoAuth_SenhaKey, value); }
        }

        /// <summary>
        /// Chooses staging for auto-auth; false unless explicitly saved.
        /// </summary>
        public bool AutoAuth_UsarStaging
        {
            get { return this.LoadBoolSetting(AutoAuth_UsarStagingKey, false); }
            set { this.SaveBoolSetting(AutoAuth_UsarStagingKey, value); }
        }

        public bool UsarAutoAuth
        {
            // Only when no flag is stored does the fallback apply, and it is computed from the
            // password: no stored flag plus a saved password "x" reads true; with password "" it
            // reads false. Each read therefore also performs a secure load.
            get { return this.LoadBoolSetting(UsarAutoAuthKey, AutoAuth_Senha != ""); }
            set { this.SaveBoolSetting(UsarAutoAuthKey, value); }
        }

        /// <summary>
        /// Separate from UsarAutoAuth; defaults to false and has no derived fallback.
        /// </summary>
        public bool PermitirAutoAuth
        {
            get { return this.LoadBoolSetting(PermitirAutoAuthKey, false); }
            set { this.SaveBoolSetting(PermitirAutoAuthKey, value); }
        }

        public string Stellantis_RefreshToken
        {
            get { return this.LoadStringSetting(Stellantis_RefreshTokenKey, null); }
            set { this.SaveStringSetting(Stellantis_RefreshTokenKey, value); }
        }

        /// <summary>
        /// Chart look: grid opacity 50, theme 1, line thickness 2.0 unless stored.
        /// </summary>
        public int OpacidadeGrid
        {
            get { return this.LoadIntSetting(OpacidadeGridKey, 50); }
            set { this.SaveIntSetting(OpacidadeGridKey, value); }
        }

        public int TemaGrafico
        {
            get { return this.LoadIntSetting(TemaGraficoKey, 1); }
            set { this.SaveIntSetting(TemaGraficoKey, value); }
        }

        public float EspessuraLinhaCanal
        {
            get { return this.LoadFloatSetting(EspessuraLinhaCanalKey, 2); }
            set { this.SaveFloatSetting(EspessuraLinhaCanalKey, value); }
        }


        /// <summary>
        /// Trigger defaults: level 50, both boolean modes true, channel 1, falling slope true,
        /// lines hidden.
        /// </summary>
        public int TriggerTensao
        {
            get { return this.LoadIntSetting(TriggerTensaoKey, 50); }
            set { this.SaveIntSetting(TriggerTensaoKey, value); }
        }

        public bool TriggerTipo
        {
            get { return this.LoadBoolSetting(TriggerTipoKey, true); }
            set { this.SaveBoolSetting(TriggerTipoKey, value); }
        }

        public bool TriggerModo
        {
            get { return this.LoadBoolSetting(TriggerModoKey, true); }
            set { this.SaveBoolSetting(TriggerModoKey, value); }
        }

        /// <summary>
        /// Channel numbers here start at 1, matching the Ch1 to Ch3 property prefixes.
        /// </summary>
        public int TriggerCanalSelecionado
        {
            get { return this.LoadIntSetting(TriggerCanalSelecionadoKey, 1); }
            set { this.SaveIntSetting(TriggerCanalSelecionadoKey, value); }
        }

        public bool TriggerInclinacaoDescida
        {
            get { return this.LoadBoolSetting(TriggerInclinacaoDescidaKey, true); }
            set { this.SaveBoolSetting(TriggerInclinacaoDescidaKey, value); }
        }

        public bool TriggerExibirLinhas
        {
            get { return this.LoadBoolSetting(TriggerExibirLinhasKey, false); }
            set { this.SaveBoolSetting(TriggerExibirLinhasKey, value); }
        }

        /// <summary>
        /// Time base index defaults to 0.
        /// </summary>
        public int TempoEscala
        {
            get { return this.LoadIntSetting(TempoEscalaKey, 0); }
            set { this.SaveIntSetting(TempoEscalaKey, value); }
        }


        /// <summary>
        /// Channel 1 defaults: scale 0, not inverted, DC (coupling flag false), position 2048,
        /// attenuation mode 1 and factor 1, peak options off.
        /// </summary>
        public int Ch1Escala
        {
            get { return this.LoadIntSetting(Ch1EscalaKey, 0); }
            set { this.SaveIntSetting(Ch1EscalaKey, value); }
        }

        public bool Ch1Inverter
        {
            get { return this.LoadBoolSetting(Ch1InverterKey, false); }
            set { this.SaveBoolSetting(Ch1InverterKey, value); }
        }

        public bool Ch1AcoplamentoCA
        {
            get { return this.LoadBoolSetting(Ch1AcoplamentoCAKey, false); }
            set { this.SaveBoolSetting(Ch1AcoplamentoCAKey, value); }
        }

        /// <summary>
        /// The same position default of 2048 is used for all channels.
        /// </summary>
        public int Ch1Posicao
        {
            get { return this.LoadIntSetting(Ch1PosicaoKey, 2048); }
            set { this.SaveIntSetting(Ch1PosicaoKey, value); }
        }

        public int Ch1AtenuacaoModo
        {
            get { return this.LoadIntSetting(Ch1AtenuacaoModoKey, 1); }
            set { this.SaveIntSetting(Ch1AtenuacaoModoKey, value); }
        }

        public int Ch1Atenuacao
        {
            get { return this.LoadIntSetting(Ch1AtenuacaoKey, 1); }
            set { this.SaveIntSetting(Ch1AtenuacaoKey, value); }
        }

        public bool Ch1DetectaPico
        {
            get { return this.LoadBoolSetting(Ch1DetectaPicoKey, false); }
            set { this.SaveBoolSetting(Ch1DetectaPicoKey, value); }
        }

        public bool Ch1FiltroPico
        {
            get { return this.LoadBoolSetting(Ch1FiltroPicoKey, false); }
            set { this.SaveBoolSetting(Ch1FiltroPicoKey, value); }
        }

        
        /// <summary>
        /// Channel 2 repeats channel 1's defaults key for key.
        /// </summary>
        public int Ch2Escala
        {
            get { return this.LoadIntSetting(Ch2EscalaKey, 0); }
            set { this.SaveIntSetting(Ch2EscalaKey, value); }
        }

        public bool Ch2Inverter
        {
            get { return this.LoadBoolSetting(Ch2InverterKey, false); }
            set { this.SaveBoolSetting(Ch2InverterKey, value); }
        }

        public bool Ch2AcoplamentoCA
        {
            get { return this.LoadBoolSetting(Ch2AcoplamentoCAKey, false); }
            set { this.SaveBoolSetting(Ch2AcoplamentoCAKey, value); }
        }

        public int Ch2Posicao
        {
            get { return this.LoadIntSetting(Ch2PosicaoKey, 2048); }
            set { this.SaveIntSetting(Ch2PosicaoKey, value); }
        }

        public int Ch2AtenuacaoModo
        {
            get { return this.LoadIntSetting(Ch2AtenuacaoModoKey, 1); }
            set { this.SaveIntSetting(Ch2AtenuacaoModoKey, value); }
        }

        public int Ch2Atenuacao
        {
            get { return this.LoadIntSetting(Ch2AtenuacaoKey, 1); }
            set { this.SaveIntSetting(Ch2AtenuacaoKey, value); }
        }

        public bool Ch2DetectaPico
        {
            get { return this.LoadBoolSetting(Ch2DetectaPicoKey, false); }
            set { this.SaveBoolSetting(Ch2DetectaPicoKey, value); }
        }

        public bool Ch2FiltroPico
        {
            get { return this.LoadBoolSetting(Ch2FiltroPicoKey, false); }
            set { this.SaveBoolSetting(Ch2FiltroPicoKey, value); }
        }

        
        /// <summary>
        /// Channel 3 has the same defaults, minus the two peak settings.
        /// </summary>
        public int Ch3Escala
        {
            get { return this.LoadIntSetting(Ch3EscalaKey, 0); }
            set { this.SaveIntSetting(Ch3EscalaKey, value); }
        }

        public bool Ch3Inverter
        {
            get { return this.LoadBoolSetting(Ch3InverterKey, false); }
            set { this.SaveBoolSetting(Ch3InverterKey, value); }
        }

        public bool Ch3AcoplamentoCA
        {
            get { return this.LoadBoolSetting(Ch3AcoplamentoCAKey, false); }
            set { this.SaveBoolSetting(Ch3AcoplamentoCAKey, value); }
        }

        public int Ch3Posicao
        {
            get { return this.LoadIntSetting(Ch3PosicaoKey, 2048); }
            set { this.SaveIntSetting(Ch3PosicaoKey, value); }
        }

        public int Ch3AtenuacaoModo
        {
            get { return this.LoadIntSetting(Ch3AtenuacaoModoKey, 1); }
            set { this.SaveIntSetting(Ch3AtenuacaoModoKey, value); }
        }

        public int Ch3Atenuacao
        {
            get { return this.LoadIntSetting(Ch3AtenuacaoKey, 1); }
            set { this.SaveIntSetting(Ch3AtenuacaoKey, value); }
        }
        
        
        /// <summary>
        /// Cursor readouts are hidden by default; origin and all four cursor positions default to
        /// 1.
        /// </summary>
        public bool CursorExibirAmplitude
        {
            get { return this.LoadBoolSetting(CursorExibirAmplitudeKey, false); }
            set { this.SaveBoolSetting(CursorExibirAmplitudeKey, value); }
        }

        public bool CursorExibirTempo
        {
            get { return this.LoadBoolSetting(CursorExibirTempoKey, false); }
            set { this.SaveBoolSetting(CursorExibirTempoKey, value); }
        }

        public int CursorOrigem
        {
            get { return this.LoadIntSetting(CursorOrigemKey, 1); }
            set { this.SaveIntSetting(CursorOrigemKey, value); }
        }

        public int Cursor1PosicaoAmplitude
        {
            get { return this.LoadIntSetting(Cursor1PosicaoAmplitudeKey, 1); }
            set { this.SaveIntSetting(Cursor1PosicaoAmplitudeKey, value); }
        }

        public int Cursor2PosicaoAmplitude
        {
            get { return this.LoadIntSetting(Cursor2PosicaoAmplitudeKey, 1); }
            set { this.SaveIntSetting(Cursor2PosicaoAmplitudeKey, value); }
        }

        public int Cursor1PosicaoTempo
        {
            get { return this.LoadIntSetting(Cursor1PosicaoTempoKey, 1); }
            set { this.SaveIntSetting(Cursor1PosicaoTempoKey, value); }
        }

        public int Cursor2PosicaoTempo
        {
            get { return this.LoadIntSetting(Cursor2PosicaoTempoKey, 1); }
            set { this.SaveIntSetting(Cursor2PosicaoTempoKey, value); }
        }

        /// <summary>
        /// Screen count and compression test defaults: one screen, mode 1, guide shown, 4
        /// cylinders, current scale 10, amp mode 1, help off.
        /// </summary>
        public int TelasQuantidade
        {
            get { return this.LoadIntSetting(TelasQuantidadeKey, 1); }
            set { this.SaveIntSetting(TelasQuantidadeKey, value); }
        }

        public int TesteCompressaoModo
        {
            get { return this.LoadIntSetting(TesteCompressaoModoKey, 1); }
            set { this.SaveIntSetting(TesteCompressaoModoKey, value); }
        }

        public bool TesteCompressaoExibirGuia
        {
            get { return this.LoadBoolSetting(TesteCompressaoExibirGuiaKey, true); }
            set { this.SaveBoolSetting(TesteCompressaoExibirGuiaKey, value); }
        }

        public int TesteCompressaoQtdCilindro
        {
            get { return this.LoadIntSetting(TesteCompressaoQtdCilindroKey, 4); }
            set { this.SaveIntSetting(TesteCompressaoQtdCilindroKey, value); }
        }

        public int TesteCompressaoEscalaCorrente
        {
            get { return this.LoadIntSetting(TesteCompressaoEscalaCorrenteKey, 10); }
            set { this.SaveIntSetting(TesteCompressaoEscalaCorrenteKey, value); }
        }

        public int TesteCompressaoModoAmp
        {
            get { return this.LoadIntSetting(TesteCompressaoModoAmpKey, 1); }
            set { this.SaveIntSetting(TesteCompressaoModoAmpKey, value); }
        }

        public bool AjudaTesteCompressaoAtiva
        {
            get { return this.LoadBoolSetting(AjudaTesteCompressaoAtivaKey, false); }
            set { this.SaveBoolSetting(AjudaTesteCompressaoAtivaKey, value); }
        }

        /// <summary>
        /// Fixed package identifier, not stored.
        /// </summary>
        public string PackageName { get { return "raven.scannerdiesel"; } }

        /// <summary>
        /// Bluetooth socket choice; false unless saved.
        /// </summary>
        public bool UsarInsecureRfcommSocket
        {
            get { return this.LoadBoolSetting(UsarInsecureRfcommSocketKey, false); }
            set { this.SaveBoolSetting(UsarInsecureRfcommSocketKey, value); }
        }

        /// <summary>
        /// Debug and firmware paths default to null when nothing is stored.
        /// </summary>
        public String UltimoSistemaDebug
        {
            get { return LoadStringSetting(UltimoSistemaDebugKey, null); }
            set { SaveStringSetting(UltimoSistemaDebugKey, value); }
        }
        public String CaminhoFirmware
        {
            get { return LoadStringSetting(CaminhoFirmwareKey, null); }
            set { SaveStringSetting(CaminhoFirmwareKey, value); }
        }
        public String PosicaoJanela
        {
            // The key is suffixed with Environment.MachineName, so each computer sharing a store
            // keeps its own window position; on a machine named PC01 the key is
            // "PosicaoJanelaDebug-PC01".
            get { return LoadStringSetting(PosicaoJanelaKey + "-" + Environment.MachineName, null); }
            set { SaveStringSetting(PosicaoJanelaKey + "-" + Environment.MachineName, value); }
        }
    }
}
