/*
 * Lets the user choose one preset from a list for the channel number held in Canal. ShowAsync
 * stores the channel, list and title for the view to bind to, and the view writes the user's
 * choice into PresetSelecionado. Selecionar closes with Resultado true, while Cancelar closes with
 * Resultado false and clears the selection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NLog;
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using Raven.ScannerDiesel.Core.ViewsXF;
using Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio;

namespace Raven.ScannerDiesel.Core.Presenter.Osciloscopio
{
    public class OscDialogoPresetPresenter : BaseXFDialogPresenter<IOscDialogoPresetView, bool>
    {
        private const string guardKey = "guard";
        private static readonly Logger logger = LogManager.GetLogger(typeof(OscDialogoPresetPresenter).FullName);
             
        private int _Canal;
        public int Canal
        {
            get { return _Canal; }
            set { this.ChangeProperty(ref this._Canal, value); }
        }
        private string _Titulo;
        public string Titulo
        {
            get { return _Titulo; }
            set { this.ChangeProperty(ref this._Titulo, value); }
        }
        private List<Preset> _Presets;
        public List<Preset> Presets
        {
            get { return _Presets; }
            set { this.ChangeProperty(ref this._Presets, value); }
        }
        private Preset _PresetSelecionado;
        /// <summary>
        /// Written by the view's selection binding. It holds the chosen preset once the dialog
        /// closes, or null after a cancel.
        /// </summary>
        public Preset PresetSelecionado
        {
            get { return _PresetSelecionado; }
            set
            {
                this.ChangeProperty(ref this._PresetSelecionado, value);
            }
        }

        private AsyncDelegateCommand _CancelarCommand;
        public AsyncDelegateCommand CancelarCommand
        {
            get { return _CancelarCommand; }
            set { this.ChangeProperty(ref this._CancelarCommand, value); }
        }
        private AsyncDelegateCommand _SelecionarCommand;
        public AsyncDelegateCommand SelecionarCommand
        {
            get { return _SelecionarCommand; }
            set { this.ChangeProperty(ref this._SelecionarCommand, value); }
        }

        public OscDialogoPresetPresenter(Aplicativo Aplicativo)
            : base(Aplicativo)
        {
            SelecionarCommand = new AsyncDelegateCommand(onSelecionarPreset);
            CancelarCommand = new AsyncDelegateCommand(onCancelar);
        }

        /// <summary>
        /// Only fills the bound properties; the returned task comes from ShowViewForResult and is
        /// exposed here as a plain Task.
        /// </summary>
        public Task ShowAsync(string titulo, List<Preset> presets, int canal)
        {
            this.Canal = canal;
            this.Presets = presets;
            this.Titulo = titulo;

            return base.ShowViewForResult();
        }

        private Task onCancelar()
        {
            Resultado = false;
            PresetSelecionado = null;
            CloseView();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Closes with Resultado true whatever PresetSelecionado holds; the choice itself stays in
        /// that property.
        /// </summary>
        private Task onSelecionarPreset()
        {
            Resultado = true;
            CloseView();
            return Task.CompletedTask;
        }

    }
}
