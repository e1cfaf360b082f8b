// Stand-in for the Xamarin.Forms Android platform and for the Android head's services: what
// Forms.Init and MainActivity's registrations would give the shared code, printed as text.
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using DordeZo.Interface;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidHost
{
    class PlatformServices : IPlatformServices
    {
        readonly Host host;

        public PlatformServices(Host host)
        {
            this.host = host;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != host.MainThread.Thread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light; the Android platform reports the device's own light or dark setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => host.MainThread.Post(_ => action(), null);

        /// <summary>A ticker that is never enabled, so every animation jumps to its end.</summary>
        public Ticker CreateTicker() => new StillTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        /// <summary>Text is shown without sizes, so every named size is one size.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// Throws, where the Android platform fetches the URI over HTTP.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        /// <summary>
        /// Only prints the URI; the Android platform starts an activity to view it.
        /// </summary>
        public void OpenUriAction(Uri uri) => host.Print("[open] " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => host.MainThread.Post(__ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null), null, interval, interval);
        }

        public void QuitApplication() => host.Close();

        /// <summary>
        /// Every view measures 100 by 20, where Android measures the native view against the given
        /// constraints.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
    }

    class StillTicker : Ticker
    {
        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
        }

        protected override void DisableTimer()
        {
        }
    }

    /// <summary>A phone-sized portrait screen.</summary>
    class PhoneInfo : Xamarin.Forms.Internals.DeviceInfo, IDeviceInfo
    {
        /// <summary>
        /// Fixed sizes, where the Android DeviceInfo reads them from the real display.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;

        public double getwidth() => ScaledScreenSize.Width;

        public double getheight() => ScaledScreenSize.Height;

        public string getVersion() => typeof(DordeZo.App).Assembly.GetName().Version.ToString();
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>The Android head's toast, analytics and app-closing services, printed.</summary>
    class Services : IToastMessage, IFAService, IAndroidMethods
    {
        readonly Host host;

        public Services(Host host)
        {
            this.host = host;
        }

        public void displayToastMessage(string message, string duration) => host.Print("[toast] " + message);

        public void Track_App_Page(string PageNameToTrack, string clientID) => host.Print("[analytics] page " + PageNameToTrack);

        public void Track_App_Event(string GAEventCategory, string EventToTrack, string clientID) => host.Print("[analytics] event " + GAEventCategory + " " + EventToTrack);

        public void Track_App_Exception(Exception ExceptionMessageToTrack, bool isFatalException, string clientID) => host.Print("[analytics] exception " + ExceptionMessageToTrack.Message);

        public void CloseApp() => host.Close();
    }
}
