/*
 * Draws a progress bar by binding a background image to a double holding the width not yet
 * covered, recomputed whenever Progress, ProgressMax or Width changes. When IsIndetermined is set,
 * a loop instead shifts the progress image sideways every 150 ms. The loop starts and stops on
 * visibility changes and on the Appearing and Disappearing events of the nearest XFViewBase
 * ancestor. A shared CancellationTokenSource ensures that starting again ends the earlier loop.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.ViewsXF;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    /// <summary>
    /// Controle gráfico - Barra de progresso.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgressBar : ContentView
    {
        /// <summary>
        /// Logger da view.
        /// </summary>
        private static readonly ILogger logger = LogManager.GetLogger(typeof(SpinIndicator).FullName);

        /// <summary>
        /// Ancestor whose Appearing and Disappearing events are subscribed; it is detached and
        /// searched for again each time the parent changes.
        /// </summary>
        XFViewBase currentParent;
        /// <summary>
        /// Token source of the loop currently running; each start replaces it, and each stop
        /// cancels it.
        /// </summary>
        CancellationTokenSource cts;
        /// <summary>
        /// Width of the uncovered part of the bar, set as the binding context of
        /// imgProgressBackground.
        /// </summary>
        private BindableValue<double> progressWidth;

        /// <summary>
        /// Propriedade informando se é indeterminado.
        /// </summary>
        public static readonly BindableProperty IsIndeterminedProperty = BindableProperty.Create(
            nameof(IsIndetermined),
            typeof(bool),
            typeof(ProgressBar),
            propertyChanged: IsIndeterminedChanged,
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Propriedade de valor do progresso.
        /// </summary>
        public static BindableProperty ProgressProperty = BindableProperty.Create(
            nameof(Progress),
            typeof(int),
            typeof(ProgressBar),
            0,
            propertyChanged: AtualizaProgresso,
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Propriedade de valor máximo do progresso.
        /// </summary>
        public static BindableProperty ProgressMaxProperty = BindableProperty.Create(
            nameof(ProgressMax),
            typeof(int),
            typeof(ProgressBar),
            100,
            propertyChanged: AtualizaProgresso,
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Construtor da view.
        /// </summary>
        public ProgressBar()
        {
            InitializeComponent();
            this.progressWidth = new BindableValue<double>();
            imgProgressBackground.BindingContext = this.progressWidth;
            this.AtualizaProgresso();
        }

        /// <summary>
        /// Obtém/define se é indeterminado.
        /// </summary>
        public bool IsIndetermined
        {
            get => (bool)GetValue(IsIndeterminedProperty);
            set => SetValue(IsIndeterminedProperty, value);
        }

        /// <summary>
        /// Obtém/define o valor máximo do progresso.
        /// </summary>
        public int ProgressMax
        {
            get => (int)GetValue(ProgressMaxProperty);
            set => SetValue(ProgressMaxProperty, value);
        }

        /// <summary>
        /// Obtém/define o valor do progresso.
        /// </summary>
        public int Progress
        {
            get => (int)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        /// <summary>
        /// Processa quando define o parent.
        /// </summary>
        protected override async void OnParentSet()
        {
            base.OnParentSet();
            // Unsubscribe from the old ancestor first, so a page this control has left no longer
            // starts or stops its animation.
            if (this.currentParent != null)
            {
                this.currentParent.Appearing -= this.Parent_Appearing;
                this.currentParent.Disappearing -= this.Parent_Disappearing;
                this.currentParent = null;
            }

            // Percorre os parents procurando um que seja da classe XFViewBase.
            Element p = Parent;
            while (p != null)
            {
                // The walk ends at the first XFViewBase, or at the Application when none is found,
                // in which case currentParent stays null and nothing is subscribed.
                if ((this.currentParent = p as XFViewBase) != null || p is Application)
                {
                    break;
                }

                // An ancestor may not have its own parent yet, so this polls every 10 ms until it
                // has one; the method is async void, so the caller is not blocked.
                while (p.Parent == null)
                {
                    await Task.Delay(10);
                }

                p = p.Parent;
            }

            if (this.currentParent != null)
            {
                this.currentParent.Appearing += this.Parent_Appearing;
                this.currentParent.Disappearing += this.Parent_Disappearing;
            }
        }

        /// <summary>
        /// Processa quando seta o valor de uma propriedade.
        /// </summary>
        /// <param name="propertyName">Nome da propriedade.</param>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Hiding the control stops the loop; showing it restarts the loop only in
            // indeterminate mode.
            if (propertyName == nameof(IsVisible))
            {
                logger.Debug("IsVisible Changed: {0}", IsVisible);
                if (!IsVisible)
                {
                    StopAnimation();
                }
                else if (IsIndetermined)
                {
                    StartAnimation();
                }
            }
            else if (propertyName == nameof(Width))
            {
                // The uncovered width is measured in units of Width, so it must be recomputed when
                // the control is resized.
                this.AtualizaProgresso();
            }
        }

        private void Parent_Disappearing(object sender, EventArgs e)
        {
            this.StopAnimation();
        }

        private void StopAnimation()
        {
            this.cts?.Cancel();
        }

        private void Parent_Appearing(object sender, EventArgs e)
        {
            this.StartAnimation();
        }

        /// <summary>
        /// Inicializa a animação.
        /// </summary>
        private void StartAnimation()
        {
            // Cancel any running loop before creating a new source, so two loops never drive the
            // same image.
            this.cts?.Cancel();
            this.cts = new CancellationTokenSource();
            this.Animate(this.cts);
        }

        /// <summary>
        /// The loop tests the source passed in rather than the field, so replacing the field still
        /// ends this older loop.
        /// </summary>
        private async void Animate(CancellationTokenSource cts)
        {
            float step = 0;
            // The conditions are checked once per frame, so stopping takes effect within at most
            // 150 ms.
            while (!cts.IsCancellationRequested && IsIndetermined && IsVisible)
            {
                step += 1;
                logger.Trace("Animando ProgressBar: {0}", step);
                // The step cycles 1, 2, 0, giving TranslateX values of 16, 32 and 0 on successive
                // frames.
                if (step >= 3)
                {
                    step = 0;
                }

                this.progressImage.TranslateX = step * 16;

                await Task.Delay(150);
            }
        }

        /// <summary>
        /// Turning the mode on starts the loop even when the control is hidden, but the loop then
        /// exits on its first check.
        /// </summary>
        private static void IsIndeterminedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ProgressBar)bindable;
            if ((bool)newValue)
            {
                control.StartAnimation();
            }
            else
            {
                control.StopAnimation();
            }
        }

        private void AtualizaProgresso()
        {
            // Example: Width 200, Progress 30 and ProgressMax 100 give 200 - 6000 / 100 = 140.
            // Math.Max turns a ProgressMax of 0 or less into a divisor of 1.
            this.progressWidth.Value = (this.Width) - ((this.Progress * this.Width) / Math.Max(this.ProgressMax, 1));
        }

        /// <summary>
        /// Shared change callback for both Progress and ProgressMax.
        /// </summary>
        private static void AtualizaProgresso(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ProgressBar)bindable;
            control.AtualizaProgresso();
        }
    }
}
