/*
 * Starts the Xamarin.Forms app. The constructor creates the main view, passes it to the supplied
 * factory to get the Aplicativo, merges the diesel color resources and shows the view. Start and
 * sleep events are forwarded to that Aplicativo.
 */
using Raven.ScannerDiesel.Core;
using Raven.ScannerDiesel.Core.Services;
using Raven.ScannerDiesel.Core.Xaml.Styles;
using Xamarin.Forms;
using Raven.ScannerDiesel.Core.ViewsXF;
using System;

namespace Raven.ScannerDiesel
{
    public partial class XFApp : Application
    {
        private readonly Aplicativo aplicativo;

        public static double ScreenHeight;
        public static double ScreenWidth;

        public XFApp(Func<IMainView, Aplicativo> CreateAppFunc)
        {
            InitializeComponent();
            var mainView = new MainView();
            aplicativo = CreateAppFunc(mainView);

            Resources.MergedDictionaries.Add(new Cores_Diesel());

            mainView.CreateBackground();
            MainPage = mainView;
        }

        protected override void OnStart()
        {
            aplicativo.Initialize();
        }

        protected override void OnSleep()
        {
            // Closes the resources service on sleep; OnResume does not reopen it.
            aplicativo.GetService<ResourcesService>().Close();
        }

        protected override void OnResume()
        {
        }
    }
}
