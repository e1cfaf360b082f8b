/*
 * Builds the app's startup state: it warns with a long toast whenever connectivity is lost, stores
 * screen size and app version from the platform device service in CommonData, then shows BP_Check
 * as the first screen inside a styled navigation page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using DordeZo.Screens.Login;
using DordeZo.Interface;
using DordeZo.Common;
using Plugin.Settings;

namespace DordeZo
{
    public partial class App : Application
    {
        static NavigationPage page;

        public App()
        {
            InitializeComponent();
            // The handler rechecks IsConnected, so a toast appears only on disconnect, never on
            // reconnect.
            CrossConnectivity.Current.ConnectivityChanged += (sender, args) =>
            {
                if (!CrossConnectivity.Current.IsConnected)
                {
                    DependencyService.Get<IToastMessage>().displayToastMessage("Internet disconnected.Please check your internet connection.", "Long");
                }
            };
            // Filled before the first page is built, so that page's constructor can already read
            // these values.
            CommonData.screen_width = DependencyService.Get<IDeviceInfo>().getwidth();
            CommonData.screen_height = DependencyService.Get<IDeviceInfo>().getheight();
            CommonData.app_version = DependencyService.Get<IDeviceInfo>().getVersion();
            page = new NavigationPage(new BP_Check())
            {
                BarBackgroundColor = Color.FromHex("#762873"),
                BarTextColor = Color.White,
                Icon = "logo.png"
            };
            MainPage = page;
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
