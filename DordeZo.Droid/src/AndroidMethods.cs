/*
 * Ends the app on Android by killing its own process, exposed to shared Forms code.
 */
using Android.OS;
using DordeZo.Droid;
using DordeZo.Interface;
using Xamarin.Forms;

[assembly: Dependency(typeof(AndroidMethods))]
namespace DordeZo.Droid
{
    class AndroidMethods : IAndroidMethods
    {
        public void CloseApp()
        {
            Process.KillProcess(Process.MyPid());
        }
    }
}
