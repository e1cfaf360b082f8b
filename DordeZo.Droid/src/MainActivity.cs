/*
 * Starts the Android app by setting the tab and toolbar layouts, initializing Xamarin.Forms,
 * Firebase Analytics and the ZXing scanner, and then loading the shared App. The same class serves
 * IDeviceInfo, giving the screen size in dp, measured once at startup, and the package version
 * name. It also offers a dialog that sends the user to the home screen and finishes the activity.
 * Permission results are handed on to ZXing.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ZXing.Net.Mobile.Forms.Android;
using DordeZo.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(MainActivity))]
namespace DordeZo.Droid
{
    [Activity(Label = "Progoti Club Painter App", Icon = "@drawable/logo", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity, Interface.IDeviceInfo
    {
        /// <summary>
        /// Static, so any instance, including one the dependency service creates, reads the values
        /// OnCreate measured; both stay 0 until then.
        /// </summary>
        private static double screen_width;
        private static double screen_height;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Set before base.OnCreate so the Forms activity uses these layouts.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            base.OnCreate(savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            // Must run before any FAService tracking call, since those read the instance and
            // activity stored here.
            FAService.GetGASInstance(this);
            screen_width = ConvertPixelsToDp(Resources.DisplayMetrics.WidthPixels);
            screen_height = ConvertPixelsToDp(Resources.DisplayMetrics.HeightPixels);
            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            // Loaded last, once the platform services above are ready.
            LoadApplication(new App());
        }

        public void showAlertDialogAndExitApp(string message)
        {
            AlertDialog alert = new AlertDialog.Builder(this).Create();
            alert.SetTitle("Alert");
            alert.SetMessage(message);
            alert.SetButton("OK", (dialog, which) =>
            {
                ((Dialog)dialog).Dismiss();
                // Starting the home intent sends the user to the launcher, and Finish then closes
                // this activity.
                var intent = new Intent(Intent.ActionMain);
                intent.AddCategory(Intent.CategoryHome);
                intent.SetFlags(ActivityFlags.NewTask);
                StartActivity(intent);
                Finish();
            });
            alert.Show();
        }

        /// <summary>
        /// Divides by display density and truncates, so 1080 px at density 2.75 gives 392.7,
        /// returned as 392.
        /// </summary>
        private int ConvertPixelsToDp(float pixelValue)
        {
            return (int)(pixelValue / Resources.DisplayMetrics.Density);
        }

        public double getwidth()
        {
            return screen_width;
        }

        public double getheight()
        {
            return screen_height;
        }

        public string getVersion()
        {
            // Stays empty if the package info lookup throws.
            string version = "";
            try
            {
                var context = Android.App.Application.Context;
                version = context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
            }
            catch(Exception)
            {
                version = "";
            }
            
            return version;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            // Forwards every permission result to ZXing's handler; the base implementation is not
            // called.
            ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
