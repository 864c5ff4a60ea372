/*
 * Spins imgSpin in 30-degree steps every 150 ms. Three sources start or stop it: the
 * EnableAnimation property, the control's IsVisible, and the Appearing and Disappearing events of
 * the nearest XFViewBase ancestor. All three share one CancellationTokenSource. Each start cancels
 * the previous loop before launching a new one, so at most one loop advances on a current token.
 */
using NLog;
using Raven.ScannerDiesel.Core.ViewsXF;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Raven.ScannerDiesel.Core.Xaml.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpinIndicator : ContentView
    {
        private readonly static Logger logger = LogManager.GetLogger(typeof(SpinIndicator).FullName);
        /// <summary>
        /// Ancestor whose Appearing/Disappearing handlers are attached. It is kept so they can be
        /// detached when the control is re-parented.
        /// </summary>
        private XFViewBase currentParent;

        public SpinIndicator()
        {
            InitializeComponent();
        }

        public static readonly BindableProperty EnableAnimationProperty = BindableProperty.Create(
            propertyName: "EnableAnimation",
            returnType: typeof(bool),
            declaringType: typeof(SpinIndicator),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: EnableAnimationChanged);

        public bool EnableAnimation
        {
            get
            {
                return (bool)GetValue(EnableAnimationProperty);
            }
            set
            {
                SetValue(EnableAnimationProperty, value);
            }
        }

        protected override async void OnParentSet()
        {
            base.OnParentSet();

            // Detach from the previous ancestor first, so an old page can no longer start or stop
            // this spinner.
            if (currentParent != null)
            {
                currentParent.Appearing -= Parent_Appearing;
                currentParent.Disappearing -= Parent_Disappearing;
                currentParent = null;
            }

            Element parent = Parent;
            // Walks up until it finds an XFViewBase or reaches the Application. Reaching the
            // Application leaves currentParent null, so nothing is subscribed.
            while (parent != null)
            {
                currentParent = parent as XFViewBase;
                if (currentParent != null || parent is Application) { break; }
                // An ancestor that has no parent yet is polled every 10 ms. The walk does not go
                // on until that parent is set.
                while (parent.Parent == null) { await Task.Delay(10); }
                parent = parent.Parent;
            }

            if (currentParent != null)
            {
                currentParent.Appearing += Parent_Appearing;
                currentParent.Disappearing += Parent_Disappearing;
            }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(IsVisible))
            {
                logger.Debug("IsVisible Changed: {0}", IsVisible);
                // Hiding always stops the spin. Showing restarts it only when EnableAnimation is
                // true.
                if (!IsVisible)
                {
                    StopAnimation();
                }
                else if (EnableAnimation)
                {
                    StartAnimation();
                }
            }
        }

        private void Parent_Disappearing(object sender, EventArgs e)
        {
            StopAnimation();
        }

        private void StopAnimation()
        {
            cts?.Cancel();
        }

        private void Parent_Appearing(object sender, EventArgs e)
        {
            StartAnimation();
        }

        private void StartAnimation()
        {
            // Cancels the running loop before replacing the field, so the old loop sees its own
            // token canceled and exits.
            cts?.Cancel();
            cts = new CancellationTokenSource();
            Animate(cts);
        }

        /// <summary>
        /// Takes the token source as a parameter rather than reading the field, so a later
        /// StartAnimation swapping the field still stops this loop.
        /// </summary>
        private async void Animate(CancellationTokenSource cts)
        {
            double rotation = 0.0;
            // EnableAnimation is also re-read on every tick.
            while (!cts.IsCancellationRequested && EnableAnimation)
            {
                // Trace: 30, 60, …, 330, then 360 resets to 0. That gives 12 positions per turn,
                // so one full turn takes 12 × 150 ms = 1.8 s.
                rotation += 30;
                logger.Trace("Animando Spinner: {0}", rotation);
                if (rotation >= 360)
                {
                    rotation = 0;
                }
                imgSpin.Rotation = rotation;
                await Task.Delay(150);
            }
        }

        /// <summary>
        /// Null until the first start, hence the null-conditional Cancel calls.
        /// </summary>
        private CancellationTokenSource cts;
        private static void EnableAnimationChanged(BindableObject bindable, object oldValue, object newValue)
        {
            SpinIndicator contentButton = (SpinIndicator)bindable;
            // Starting here does not check IsVisible or whether the parent page has appeared.
            if ((bool)newValue)
            {
                contentButton.StartAnimation();
            }
            else
            {
                contentButton.StopAnimation();
            }
        }
    }
}
