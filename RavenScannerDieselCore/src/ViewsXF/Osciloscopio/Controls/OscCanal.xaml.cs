/*
 * Keeps one oscilloscope channel panel's buttons in step with two bindable properties. Setting
 * DadosCanalSelecionado runs OnDadosCanalSelecionadoChanged, which writes the channel's
 * attenuation label into btnCanalAtenuacao and subscribes to that channel's PropertyChanged so
 * later attenuation changes refresh the same button. Setting BotaoCanalSelecionado runs
 * OnBotaoCanalSelecionadoChanged, which shows the voltage-scale and preset buttons of the chosen
 * channel and hides those of the other two. Two write-only booleans toggle a label and button pair
 * each.
 */
using Raven.ScannerDiesel.Core.Model.Osciloscopio;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Raven.ScannerDiesel.Core.ViewsXF.Osciloscopio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OscCanal : ContentView
    {
        /// <summary>
        /// Bindable wrapper: assigning or binding goes through SetValue, which fires the change
        /// callback that refreshes the panel.
        /// </summary>
        public DadosCanal DadosCanalSelecionado
        {
            get { return (DadosCanal)GetValue(DadosCanalSelecionadoProperty); }
            set { SetValue(DadosCanalSelecionadoProperty, value); }
        }
        static void OnDadosCanalSelecionadoChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (OscCanal)bindable;
            control.AtualizaValores((DadosCanal)newValue);
        }

        /// <summary>
        /// A null channel leaves the button text unchanged. Each call with a non-null channel adds
        /// one more handler, so passing the same object twice makes the handler run twice per
        /// change.
        /// </summary>
        public void AtualizaValores(DadosCanal dadosCanal)
        {
            if (dadosCanal != null)
            {
                btnCanalAtenuacao.Text = dadosCanal.AtenuacaoLabel;
                dadosCanal.PropertyChanged += DadosCanalSelecionado_PropertyChanged;
            }

        }

        private void DadosCanalSelecionado_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // nameof yields "Atenuacao", and Contains matches any name holding it, so
            // AtenuacaoLabel also triggers a refresh. The text comes from the sender rather than
            // from DadosCanalSelecionado.
            if (e.PropertyName.Contains(nameof(DadosCanalSelecionado.Atenuacao)))
            {
                btnCanalAtenuacao.Text = ((DadosCanal)sender).AtenuacaoLabel;
            }
        }

        public BotaoOsciloscopioAtivo BotaoCanalSelecionado
        {
            get { return (BotaoOsciloscopioAtivo)GetValue(BotaoCanalSelecionadoProperty); }
            set { SetValue(BotaoCanalSelecionadoProperty, value); }
        }
        static void OnBotaoCanalSelecionadoChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (OscCanal)bindable;
            control.AtualizaBotaoSelecionado((BotaoOsciloscopioAtivo)newValue);
        }

        public void AtualizaBotaoSelecionado(BotaoOsciloscopioAtivo botaoSelecionado)
        {
            // Only Ch1, Ch2 and Ch3 are handled; any other value leaves all six buttons as they
            // were. For example, Ch2 shows btnCanal2EscalaTensao and btnCanal2Preset and hides the
            // Ch1 and Ch3 pairs.
            switch (botaoSelecionado)
            {
                case BotaoOsciloscopioAtivo.Ch1:
                    btnCanal1EscalaTensao.IsVisible = true;
                    btnCanal1Preset.IsVisible = true;
                    btnCanal2EscalaTensao.IsVisible = false;
                    btnCanal2Preset.IsVisible = false;
                    btnCanal3EscalaTensao.IsVisible = false;
                    btnCanal3Preset.IsVisible = false;
                    break;
                case BotaoOsciloscopioAtivo.Ch2:
                    btnCanal1EscalaTensao.IsVisible = false;
                    btnCanal1Preset.IsVisible = false;
                    btnCanal2EscalaTensao.IsVisible = true;
                    btnCanal2Preset.IsVisible = true;
                    btnCanal3EscalaTensao.IsVisible = false;
                    btnCanal3Preset.IsVisible = false;
                    break;
                case BotaoOsciloscopioAtivo.Ch3:
                    btnCanal1EscalaTensao.IsVisible = false;
                    btnCanal1Preset.IsVisible = false;
                    btnCanal2EscalaTensao.IsVisible = false;
                    btnCanal2Preset.IsVisible = false;
                    btnCanal3EscalaTensao.IsVisible = true;
                    btnCanal3Preset.IsVisible = true;
                    break;
            }
        }

        /// <summary>
        /// Write-only; true makes the peak-detect label and button visible, false hides both.
        /// </summary>
        public bool EsconderBotaoDetectaPico
        {
            set
            {
                {
                    lblCanalMudaDetectaPico.IsVisible = value;
                    btnCanalMudaDetectaPico.IsVisible = value;
                }
            }
        }

        /// <summary>
        /// Write-only; true makes the peak-filter label and button visible, false hides both.
        /// </summary>
        public bool EsconderBotaoFiltroPico
        {
            set
            {
                {
                    lblCanalMudaFiltroPico.IsVisible = value;
                    btnCanalMudaFiltroPico.IsVisible = value;
                }
            }
        }


        /// <summary>
        /// The handlers above use controls that InitializeComponent creates from the XAML.
        /// </summary>
        public OscCanal()
        {
            InitializeComponent();

        }
    }
}
