// Stand-in for the phone's Xamarin.Forms platform (no renderer, no device): the services that
// Xamarin.Forms asks of a platform, with a main thread whose queue the phone runs between a user's commands.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        public Thread Thread;

        public override void Post(SendOrPostCallback callback, object state) => queue.Add(() => callback(state));

        // Runs what was posted until nothing more comes; an exception that escapes goes to crashed.
        public void RunPending(Action<Exception> crashed)
        {
            while (queue.TryTake(out Action action, 50))
            {
                try { action(); }
                catch (Exception ex) { crashed(ex); }
            }
        }
    }

    class PlatformServices : IPlatformServices
    {
        readonly MainThread main;

        public PlatformServices(MainThread main) { this.main = main; }

        public bool IsInvokeRequired => Thread.CurrentThread != main.Thread;
        public string RuntimePlatform => "Phone";
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => main.Post(state => action(), null);
        /// <summary>
        /// No timer drives this ticker, so Xamarin.Forms animations never advance here, unlike on a
        /// device.
        /// </summary>
        public Ticker CreateTicker() => new NoTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        /// <summary>
        /// Every named color is Color.Default, each named font size is 14, and each view measures
        /// 100 by 20 whatever its content, where a device looks them up or measures them.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException("no network on the phone stand-in");
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("no storage on the phone stand-in");
        public void OpenUriAction(Uri uri) => throw new NotSupportedException("no browser on the phone stand-in");
        /// <summary>
        /// Quitting is ignored here; on a device it ends the app.
        /// </summary>
        public void QuitApplication() { }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(state => BeginInvokeOnMainThread(() => { if (!callback()) timer.Dispose(); }), null, interval, interval);
        }
    }

    class NoTicker : Ticker
    {
        protected override void EnableTimer() { }
        protected override void DisableTimer() { }
    }

    class Screen : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
