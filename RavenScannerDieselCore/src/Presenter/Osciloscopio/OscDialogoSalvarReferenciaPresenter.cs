/*
 * Runs the dialog that saves an oscilloscope capture as a reference, or edits the text fields of
 * an existing one. The five-argument ShowAsync keeps the capture and enables one checkbox per
 * active channel. The Referencia overload loads an existing record's texts through the write-only
 * Referencia setter. OnSalvar chooses its mode by whether _Referencia is null. In new mode it
 * serializes the selected channels into a byte array and stores a new record through an XPO
 * UnitOfWork, optionally sending it to the web API. In edit mode it updates the matching record by
 * Oid.
 */
namespace Raven.ScannerDiesel.Core.Presenter.Osciloscopio {

    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;

    using Raven.ScannerDiesel.Core.Model.Osciloscopio;
    using Raven.ScannerDiesel.Core.Services;
    using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio;

    using System;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using System.IO;

    public class OscDialogoSalvarReferenciaPresenter : BaseXFDialogPresenter<IOscDialogoSalvarReferenciaView> {

        public OscDialogoSalvarReferenciaPresenter(Aplicativo Aplicativo) : base(Aplicativo) {
            CancelarCommand = new AsyncDelegateCommand(OnCancelar);
            SalvarCommand = new AsyncDelegateCommand(OnSalvar);
        }

        /// <summary>
        /// Key passed to AsyncLock/AsyncRelease so that only one OnSalvar run proceeds while the
        /// lock is held.
        /// </summary>
        const string guardKey = "guard";

        #region Properties

        /// <summary>
        /// Capture state set only by the new-reference ShowAsync and read by OnSalvar, AtivaBotoes
        /// and GravaDadosReferencia.
        /// </summary>
        DadosCanal[] dadosCanais;
        byte Escala;
        int PosicaoInicialCanal;
        string VersaoFirmware;

        AsyncDelegateCommand _CancelarCommand;
        public AsyncDelegateCommand CancelarCommand { get => _CancelarCommand; set => ChangeProperty(ref _CancelarCommand, value); }

        AsyncDelegateCommand _SalvarCommand;
        public AsyncDelegateCommand SalvarCommand { get => _SalvarCommand; set => ChangeProperty(ref _SalvarCommand, value); }

        Referencia _Referencia;
        /// <summary>
        /// Setting this property fills the text fields immediately through CarregarReferencia.
        /// There is no getter; a non-null value switches OnSalvar into edit mode.
        /// </summary>
        public Referencia Referencia { set { _Referencia = value; CarregarReferencia(); } }

        bool _CH1Selected;
        public bool CH1Selected { get => _CH1Selected; set => ChangeProperty(ref _CH1Selected, value); }

        bool _CH2Selected;
        public bool CH2Selected { get => _CH2Selected; set => ChangeProperty(ref _CH2Selected, value); }

        bool _CH3Selected;
        public bool CH3Selected { get => _CH3Selected; set => ChangeProperty(ref _CH3Selected, value); }

        bool _CadOnlineSelected;
        public bool CadOnlineSelected { get => _CadOnlineSelected; set => ChangeProperty(ref _CadOnlineSelected, value); }

        bool _CH1Enable;
        public bool CH1Enable { get => _CH1Enable; set => ChangeProperty(ref _CH1Enable, value); }

        bool _CH2Enable;
        public bool CH2Enable { get => _CH2Enable; set => ChangeProperty(ref _CH2Enable, value); }

        bool _CH3Enable;
        public bool CH3Enable { get => _CH3Enable; set => ChangeProperty(ref _CH3Enable, value); }

        bool _CadOnlineEnable;
        public bool CadOnlineEnable { get => _CadOnlineEnable; set => ChangeProperty(ref _CadOnlineEnable, value); }

        string _Marca;
        public string Marca { get => _Marca; set => ChangeProperty(ref _Marca, value); }

        string _Modelo;
        public string Modelo { get => _Modelo; set => ChangeProperty(ref _Modelo, value); }

        string _Ano;
        public string Ano { get => _Ano; set => ChangeProperty(ref _Ano, value); }

        string _Descricao;
        public string Descricao { get => _Descricao; set => ChangeProperty(ref _Descricao, value); }

        string _Sensor;
        public string Sensor { get => _Sensor; set => ChangeProperty(ref _Sensor, value); }

        string _Outros;
        public string Outros { get => _Outros; set => ChangeProperty(ref _Outros, value); }

        #endregion

        #region Metodos

        /// <summary>
        /// New-reference mode: dados must hold at least three channels, indexed 0 to 2 for CH1 to
        /// CH3. posicaoInicialCanal is stored in PosicaoInicialCanal.
        /// </summary>
        public Task ShowAsync(List<CanalOrigem> CanaisAtivos, DadosCanal[] dados, byte escala, int posicaoInicialCanal, string versaoFirmware) {

            // These fields must be set before AtivaBotoes runs, because it reads
            // dadosCanais[0..2].
            dadosCanais = dados;
            Escala = escala;
            PosicaoInicialCanal = posicaoInicialCanal;
            VersaoFirmware = versaoFirmware;
            AtivaBotoes();

            return base.ShowView(true);
        }

        /// <summary>
        /// Edit mode: only the text fields are loaded, and the channel and capture state are left
        /// untouched.
        /// </summary>
        public Task ShowAsync(Referencia referencia) {

            Referencia = referencia;

            return base.ShowView(false);

        }

        Task OnCancelar() {
            CloseView();

            return Task.CompletedTask;
        }

        /// <summary>
        /// When AsyncLock refuses the key, the method returns before the try, so the key is not
        /// released here. Past that point, the finally releases it on every exit, including
        /// validation returns and exceptions.
        /// </summary>
        async Task OnSalvar() {

            if (!AsyncLock(guardKey))
                return;

            try {
                WebApiService _WebApiService = Aplicativo.GetService<WebApiService>();
                int _SerialScanner = Aplicativo.GetService<SettingsService>().SerialScanner;
                IStringsService str = Aplicativo.GetService<IStringsService>();

                // A description is required in both modes. The dialog stays open after the
                // message.
                if (String.IsNullOrEmpty(Descricao)) {
                    await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(str.GetString("oscReferenciaSalvarDescricaoNaoPreenchida"));
                    return;
                }

                if (_Referencia == null) {

                    // Counts the selected channels, for example CH1 and CH3 selected gives 2. This
                    // count is written first so a reader knows how many channel blocks follow.
                    int Qtd = (CH1Selected ? 1 : 0) + (CH2Selected ? 1 : 0) + (CH3Selected ? 1 : 0);

                    if (Qtd == 0) {
                        await Aplicativo.GetPresenter<DialogoConfirmarPresenter>().ShowOk(str.GetString("oscReferenciaSalvarCanalNaoSelecionado"));
                        return;
                    }

                    // Blob layout: an int channel count, then one block per selected channel in
                    // the order CH1, CH2, CH3, each produced by GravaDadosReferencia.
                    using (var ms = new MemoryStream())
                    using (var bw = new BinaryWriter(ms)) {
                        bw.Write(Qtd);

                        if (CH1Selected)
                            GravaDadosReferencia(bw, dadosCanais[0].Valores, dadosCanais[0].EscalaTensao, Escala, dadosCanais[0].Atenuacao, dadosCanais[0].Posicao, dadosCanais[0].InverterOnOff);
                        if (CH2Selected)
                            GravaDadosReferencia(bw, dadosCanais[1].Valores, dadosCanais[1].EscalaTensao, Escala, dadosCanais[1].Atenuacao, dadosCanais[1].Posicao, dadosCanais[1].InverterOnOff);
                        if (CH3Selected)
                            GravaDadosReferencia(bw, dadosCanais[2].Valores, dadosCanais[2].EscalaTensao, Escala, dadosCanais[2].Atenuacao, dadosCanais[2].Posicao, dadosCanais[2].InverterOnOff);

                        byte[] array = new byte[ms.Length];
                        // GetBuffer can return an array longer than the data written, so only
                        // ms.Length bytes are copied.
                        Buffer.BlockCopy(ms.GetBuffer(), 0, array, 0, (int)ms.Length);

                        using (var dataSession = new UnitOfWork(Aplicativo.Database.UserDataLayer)) {
                            var NovaReferencia = new Dados.Osciloscopio.Referencia(dataSession) {
                                Scanner = _SerialScanner,
                                VersaoFirmware = VersaoFirmware,
                                VersaoBinario = 1,
                                Marca = Marca,
                                Modelo = Modelo,
                                Ano = Ano,
                                Descricao = Descricao,
                                Sensor = Sensor,
                                Outros = Outros,
                                Dados = array,
                                DataCadastro = DateProvider.Now
                            };

                            // The record is committed locally first, with Status Local and Enviado
                            // false, so it is stored even if the web call below throws.
                            NovaReferencia.CadOnline = CadOnlineSelected;
                            NovaReferencia.Enviado = false;
                            NovaReferencia.Status = Dados.Osciloscopio.StatusReferencia.Local;
                            dataSession.CommitChanges();

                            if (CadOnlineSelected) {
                                // After the call returns, Status becomes Online whatever the
                                // result. Enviado records whether AdicionarReferenciaAsync
                                // reported success, and a second commit persists both.
                                var envio = await _WebApiService.AdicionarReferenciaAsync(NovaReferencia);
                                NovaReferencia.Status = Dados.Osciloscopio.StatusReferencia.Online;
                                NovaReferencia.Enviado = envio;
                                dataSession.CommitChanges();
                            }
                        }
                    }
                } else {
                    using (var dataSession = new UnitOfWork(Aplicativo.Database.UserDataLayer)) {
                        // Loads the stored record in a fresh UnitOfWork by the Oid of the
                        // Referencia passed to ShowAsync, then overwrites its text fields.
                        var referencia = dataSession.FindObject<Dados.Osciloscopio.Referencia>(Dados.Osciloscopio.Referencia.Fields.Oid == _Referencia.Oid);

                        referencia.Marca = Marca;
                        referencia.Modelo = Modelo;
                        referencia.Ano = Ano;
                        referencia.Descricao = Descricao;
                        referencia.Sensor = Sensor;
                        referencia.Outros = Outros;
                        // Editing resets Enviado to false, while Status is left unchanged.
                        referencia.Enviado = false;

                        dataSession.CommitChanges();
                    }
                }

                // The view closes only after a successful save. Early returns and exceptions leave
                // it open.
                await CloseView();

            } finally {
                AsyncRelease(guardKey);
            }
        }

        void AtivaBotoes() {
            // CadOnlineEnable is left false by this method, while the three channel flags are then
            // taken from each channel's OnOff.
            CH1Enable = CH2Enable = CH3Enable = CadOnlineEnable = false;

            CH1Enable = dadosCanais[0].OnOff;
            CH2Enable = dadosCanais[1].OnOff;
            CH3Enable = dadosCanais[2].OnOff;
        }

        /// <summary>
        /// Writes one channel block: EscalaTensao (int), EscalaTempo (byte), Atenuacao (int) and
        /// Posicao (int), which is 13 bytes, followed by 800 samples.
        /// </summary>
        void GravaDadosReferencia(BinaryWriter bw, Valor[] Valores, int EscalaTensao, byte EscalaTempo, int Atenuacao, int Posicao, bool inverter) {

            bw.Write(EscalaTensao);
            bw.Write(EscalaTempo);
            bw.Write(Atenuacao);
            bw.Write(Posicao);

            // Samples are read from Valores[PosicaoInicialCanal] to Valores[PosicaoInicialCanal +
            // 799], so each channel needs at least PosicaoInicialCanal + 800 values. For example,
            // a start of 100 reads indexes 100 to 899. When inverter is true each hi value is
            // negated.
            for (int i = 0; i < 800; i++)
                bw.Write(Valores[PosicaoInicialCanal + i].hi * (inverter ? -1 : 1));
        }

        void CarregarReferencia() {
            // A null reference leaves the current text fields unchanged.
            if (_Referencia != null) {
                Marca = _Referencia.Marca;
                Modelo = _Referencia.Modelo;
                Ano = _Referencia.Ano;
                Descricao = _Referencia.Descricao;
                Sensor = _Referencia.Sensor;
                Outros = _Referencia.Outros;
            }
        }
        #endregion
    }
}
