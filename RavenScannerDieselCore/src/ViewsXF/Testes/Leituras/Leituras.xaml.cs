/*
 * Tracks which readings are visible in the list and raises LeiturasVisiveisAlteradas with the
 * readings that appeared and disappeared, checked by a 100 ms timer that starts when the page
 * appears and stops when it disappears. Scrolling only records a timestamp; the timer computes the
 * difference on the UI thread once scrolling has paused for 0.5 s, or every 2 s when there has
 * been no scroll. When the presenter's Leituras property changes, the tracked set is cleared, so
 * the next check reports every visible reading as added. Checkbox changes pass through the
 * selection events, which decide whether each change is kept.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Threading;
using System.Timers;
using Raven.ScannerDiesel.Core.Model;
using Raven.ScannerDiesel.Core.Xaml.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NLog;
using CheckBox = Raven.ScannerDiesel.Core.Xaml.Controls.CheckBox;
using CheckedChangingEventArgs = Raven.ScannerDiesel.Core.Xaml.Controls.CheckedChangingEventArgs;

namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Leituras
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ViewMapping(typeof(ILeiturasView))]
    public partial class Leituras : LeiturasViewBase, ILeiturasView
    {

        public event LeiturasVisiveisAlteradasDelegate LeiturasVisiveisAlteradas;
        public event SelecionarLeituraDelegate SelecionarLeitura;
        public event SelecionarLeituraDelegate SelecionarLeituraFavorita;


        /// <summary>
        /// Elapsed is raised off the UI thread, which is why the list is read inside RunOnUIThread.
        /// </summary>
        private readonly System.Timers.Timer scrollTimer;
        /// <summary>
        /// Visible readings already reported to listeners; each check is compared against this list
        /// to find what was added and removed.
        /// </summary>
        private List<Model.Leitura> leiturasAtuais = new List<Model.Leitura>();
        private DateTime lastScroll;
        private DateTime lastUpdate;
        private bool scrolled;

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public Leituras()
        {
            InitializeComponent();
            Resources["extraButtons"] = new ControlTemplate(CriarBotoesLeituras);

            scrollTimer = new System.Timers.Timer(100);
            scrollTimer.Elapsed += ScrollTimer_Elapsed;

            this.Appearing += Leituras_Appearing;
            this.Disappearing += Leituras_Disappearing;
        }

        private void Leituras_Appearing(object sender, EventArgs e)
        {
            scrollTimer.Start();
        }

        private void Leituras_Disappearing(object sender, EventArgs e)
        {
            scrollTimer.Stop();
        }

        private void ScrollTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (BindingContext?.Leituras == null)
            {
                return;
            }

            // Example: a scroll at 10.0 s makes the ticks at 10.1 to 10.4 s do nothing, and the
            // first tick at or after 10.5 s does the check. Because lastUpdate starts at
            // DateTime.MinValue, the first tick without scrolling passes the 2 s test at once.
            var scrollLeituras = scrolled && lastScroll.AddSeconds(0.5) <= DateProvider.Now;
            var updateInactivity = !scrolled && lastUpdate.AddSeconds(2.0) <= DateProvider.Now;

            if (updateInactivity)
            {
                scrollLeituras = true;
            }

            if (scrollLeituras)
            {
                // Reset before dispatching so the following ticks wait another 2 s instead of
                // queuing repeated checks.
                scrolled       = false;
                lastUpdate     = DateProvider.Now;
                logger.Debug("ScrollTimer_Elapsed - {0}", Thread.CurrentThread.Name);
                Aplicativo.Instance.RunOnUIThread(() =>
                                                  {
                                                      var leituras = lstLeituras.GetVisibleItems<Model.Leitura>().ToList();
                                                      // Contains relies on Leitura equality, and each of
                                                      // these two lookups scans a whole list.
                                                      var leiturasAdicionadas =  leituras.Where(l => !leiturasAtuais.Contains(l)).ToList();
                                                      var leiturasRemovidas = leiturasAtuais.Where(l => !leituras.Contains(l)).ToList();

                                                      foreach (var leitura in leiturasRemovidas)
                                                      {
                                                          leiturasAtuais.Remove(leitura);
                                                      }

                                                      foreach (var leitura in leiturasAdicionadas)
                                                      {
                                                          leiturasAtuais.Add(leitura);
                                                      }

                                                      // Listeners are notified only on a real change, so
                                                      // periodic checks of an unchanged list stay silent.
                                                      if (leiturasAdicionadas.Count > 0 || leiturasRemovidas.Count > 0)
                                                      {
                                                          this.LeiturasVisiveisAlteradas?.Invoke(leiturasAdicionadas, leiturasRemovidas);
                                                      }
                                                  });

            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (this.BindingContext != null)
            {
                this.BindingContext.PropertyChanged += LeiturasPresenter_PropertyChanged;
            }

        }

        private void LeiturasPresenter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(BindingContext.Leituras))
            {
                // Old readings are dropped without a removal notification; the next check reports
                // all visible readings as added.
                this.leiturasAtuais.Clear();
                scrollTimer.Start();
            }
        }

        private void lstLeituras_Scrolled(object Sender, ScrolledEventArgs Args)
        {
            this.scrolled     = true;
            this.lastScroll   = DateProvider.Now;
            logger.Trace("lstLeituras_Scrolled - {0:HH:mm:ss}", lastScroll);
            scrollTimer.Start();
        }

        private void chkSelecionado_CheckChangind(object Sender, CheckedChangingEventArgs Args)
        {
            var checkBox = (CheckBox)Sender;
            // The change is cancelled unless a subscriber returns true, so with no subscriber
            // (null) the checkbox never changes.
            Args.CancelChange = this.SelecionarLeitura?.Invoke((Model.Leitura)checkBox.BindingContext, Args.Value) != true;
        }

        private void chkLeituraFavorita_CheckedChanging(object sender, CheckedChangingEventArgs e)
        {
            var checkBox = (CheckBox)sender;
            // Same rule as for selection: only an explicit true from the favorite handler lets the
            // change through.
            e.CancelChange = this.SelecionarLeituraFavorita?.Invoke((Model.Leitura)checkBox.BindingContext, e.Value) != true;

        }
    }
}
