/*
 * Hosts the application's screens on one page: main views cross-fade in a single content area,
 * dialogs stack above them inside dimmed overlays, and a status bar sits in its own area. AddView
 * pre-loads views hidden. ShowView swaps the current main view. ShowDialogView and CloseDialogView
 * push and pop dialogs, and only the top dialog is enabled. Each transition raises the view's
 * appearing and disappearing hooks around a 250 ms fade. DialogOpen tracks whether any dialog is
 * still on the stack.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using NLog;
using Raven.ScannerDiesel.Core.Xaml;
using Raven.ScannerDiesel.Core.Xaml.Effects;
using Raven.ScannerDiesel.Core.Xaml.ValueConverters;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace Raven.ScannerDiesel.Core.ViewsXF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainView: ContentPage, IMainView
    {
        private static readonly Logger logger = LogManager.GetLogger(typeof(MainView).FullName);
        public static BindableProperty MainContentProperty =
            BindableProperty.Create("MainContent", typeof(ContentView), typeof(MainView), null, BindingMode.OneWay, null);
        public static BindableProperty StatusBarProperty =
            BindableProperty.Create("StatusBar", typeof(ContentView), typeof(MainView), null, BindingMode.OneWay);
        public static BindableProperty ExibirBarraDeStatusProperty =
            BindableProperty.Create("ExibirBarraDeStatus", typeof(bool), typeof(MainView), false, BindingMode.OneWay);
        public static BindableProperty DialogOpenProperty =
            BindableProperty.Create("DialogOpen", typeof(bool), typeof(MainView), null, BindingMode.OneWay);

        public MainView()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

#pragma warning disable 67
        public event EventHandler CurrentViewChanging;
#pragma warning restore

        public ContentView MainContent
        {
            get { return (ContentView)GetValue(MainContentProperty); }
            set { SetValue(MainContentProperty, value); }
        }

        public ContentView StatusBar
        {
            get { return (ContentView)GetValue(StatusBarProperty); }
            set { SetValue(StatusBarProperty, value); }
        }
        public bool ExibirBarraDeStatus
        {
            get { return (bool)GetValue(ExibirBarraDeStatusProperty); }
            set { SetValue(ExibirBarraDeStatusProperty, value); }
        }
        public bool DialogOpen
        {
            get { return (bool)GetValue(DialogOpenProperty); }
            set { SetValue(DialogOpenProperty, value); }
        }

        /// <summary>
        /// Status bar views are not added here; SetStatusBarView places them. Other views are
        /// inserted at index 0, below existing children, and hidden until ShowView or
        /// ShowDialogView brings them forward.
        /// </summary>
        public void AddView(IView View)
        {
            if (View is BarraDeStatus)
                return;

            var xfView = (ContentView)View;
            xfView.IsVisible = false;
            if (View is XFDialogBase)
                this.dialogContent.Children.Insert(0, xfView);
            else
                this.mainContent.Children.Insert(0, xfView);
        }

        /// <summary>
        /// Ordered record of open dialogs, with the top one being the only enabled dialog.
        /// dialogContainers caches the overlay Grid that wraps each dialog, so a dialog is wrapped
        /// once and reused on later shows.
        /// </summary>
        private StackList<ContentView> dialogStack = new StackList<ContentView>();
        private Dictionary<ContentView, Grid> dialogContainers = new Dictionary<ContentView, Grid>();

        /// <summary>
        /// Showing the view that is already current does nothing, so no events fire and no fade
        /// runs.
        /// </summary>
        public async Task ShowView(IView View)
        {
            if (this.MainContent == View)
                return;

            CurrentViewChanging?.Invoke(this, EventArgs.Empty);

            var oldContent = this.MainContent;
            var newContent = (ContentView)View;

            // Stays null when there is no previous view, so the WhenAll below waits only on the
            // entering fade.
            Task oldExit = null;
            if (oldContent != null)
            {
                ((XFViewBase)(View)oldContent).RaiseDisappearing();
                oldExit = oldContent.FadeTo(0, 250, Easing.CubicOut);
            }


            this.MainContent = newContent;
            newContent.Opacity = 0;
            // A view that AddView pre-loaded is already a child; it is raised to the top and
            // unhidden instead of being added a second time.
            if (mainContent.Children.Contains(newContent))
            {
                mainContent.RaiseChild(newContent);
                newContent.IsVisible = true;
            }
            else
                mainContent.Children.Add(newContent);
            var enter = newContent.FadeTo(1, 250, Easing.CubicIn);

            // Both fades run at the same time. The old view is hidden only after both finish, so
            // it stays visible during the cross-fade, and RaiseAppearing fires once the new view
            // is fully opaque.
            await Task.WhenAll(oldExit ?? Task.CompletedTask, enter);
            if (oldContent != null)
                oldContent.IsVisible = false;
            ((XFViewBase)(View)this.MainContent).RaiseAppearing();
        }

        public Task ShowSubView(ISubView View, ISubViewHost Host)
        {
            CurrentViewChanging?.Invoke(this, EventArgs.Empty);
            return ((ISubViewHost)Host).ShowSubView(View);
        }

        public async Task ShowDialogView(IDialogView View)
        {
            if (logger.IsTraceEnabled)
                logger.Trace("Entrando em ShowDialogView - {0}", View?.GetType().Name);
            CurrentViewChanging?.Invoke(this, EventArgs.Empty);

            // Disabling the previous top dialog keeps input on the dialog being shown.
            var oldDialogView = dialogStack.Peek();
            if (oldDialogView != null)
                oldDialogView.IsEnabled = false;

            var dialog = (ContentView)View;
            this.dialogStack.Push(dialog);
            dialog.IsEnabled = true;

            var container = GetDialogContainer(dialog);
            container.Opacity = 0;
            // Raising the container puts this dialog's overlay above any other dialog overlays,
            // including when a dialog is shown again.
            this.dialogContent.RaiseChild(container);
            container.IsVisible = true;
            this.DialogOpen = true;

            await container.FadeTo(1, 250, Easing.CubicIn);
            ((XFViewBase)(View)dialog).RaiseAppearing();

            if (logger.IsTraceEnabled)
                logger.Trace("Saindo de ShowDialogView - {0}", View?.GetType().Name);
        }

        public async Task CloseDialogView(IDialogView View)
        {
            if (logger.IsTraceEnabled)
                logger.Trace("Entrando em CloseDialogView - {0}", View?.GetType().Name);

            var dialog = (ContentView)View;
            var container = GetDialogContainer(dialog);
            // The dialog fades out before the stack changes, so the dialog underneath is
            // re-enabled only after this one has disappeared.
            await container.FadeTo(0, 250, Easing.CubicOut);
            container.IsVisible = false;
            // Closing the top dialog hands focus to the next one. A dialog closed from lower in
            // the stack is simply removed, and the enabled state of the top dialog is left
            // unchanged.
            if (this.dialogStack.Peek() == dialog)
            {
                this.dialogStack.Pop();
                var newView = this.dialogStack.Peek();
                if (newView != null)
                    newView.IsEnabled = true;
            }
            else
                this.dialogStack.Remove(dialog);

            this.DialogOpen = this.dialogStack.Count > 0;

            ((XFViewBase)(View)View).RaiseDisappearing();

            if (logger.IsTraceEnabled)
                logger.Trace("Saindo de CloseDialogView - {0}", View?.GetType().Name);
        }

        /// <summary>
        /// On first use, wraps the dialog in a full-area Grid with a black background at alpha 170
        /// of 255, about two-thirds opaque, which dims the main view behind it.
        /// </summary>
        private Grid GetDialogContainer(ContentView dialog)
        {
            if (dialog == null)
                return null;
            if (!this.dialogContainers.TryGetValue(dialog, out var container))
            {
                container = new Grid
                {
                    BackgroundColor = Color.FromRgba(0, 0, 0, 170),
                };
                // The container starts hidden; ShowDialogView controls its visibility and fade.
                this.dialogContent.Children.Add(container);
                container.IsVisible = false;

                // Moves the dialog out of dialogContent into its container. It is made visible
                // because AddView hid it, and from now on the container's visibility decides
                // whether it shows.
                this.dialogContent.Children.Remove(dialog);
                container.Children.Add(dialog);
                dialog.IsVisible = true;

                this.dialogContainers.Add(dialog, container);
            }
            return container;
        }

        public void SetStatusBarView(IView View)
        {
            // Both stores the view in the bindable property and places it in the status bar
            // layout.
            this.StatusBar = (ContentView)View;
            this.barraDeStatus.Children.Add((ContentView)View);
        }

        public void Finish()
        {
            this.Content = null;
        }

        internal void CreateBackground()
        {
            // Inserted at index 0 so the image draws behind every other child of rootLayout.
            var image = new Image { Source = ImageResourceExtension.LoadImage("background.jpg"), Aspect = Aspect.AspectFill };
            // Proportional bounds (0,0,1,1), with all flags set, make the image fill the whole
            // layout at any size.
            AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0, 0, 1, 1)); // This defines where to stretch the image
            AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.All);
            this.rootLayout.Children.Insert(0, image);
            rootLayout.ForceLayout();
        }
    }
}
