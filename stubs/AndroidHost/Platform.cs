// Stand-in for the Android platform: the services that Xamarin.Forms asks of it, with the
// Facebook Audience Network SDK's interstitial ad as a plain stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using pacquiaovideo.Views;

[assembly: Dependency(typeof(AndroidHost.SystemResources))]
[assembly: Dependency(typeof(AndroidHost.FacebookInterstitialAds))]

namespace AndroidHost
{
    class PlatformServices : IPlatformServices
    {
        public static readonly Queue<Action> MainLoop = new Queue<Action>();

        public static void RunUntilIdle()
        {
            while (MainLoop.Count > 0)
                MainLoop.Dequeue()();
        }

        public bool IsInvokeRequired => false;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        /// <summary>
        /// Queues the action instead of handing it to Android's main looper, so nothing runs until
        /// RunUntilIdle is called, and that also runs actions queued while it runs.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) => MainLoop.Enqueue(action);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public void OpenUriAction(Uri uri) => Console.WriteLine("open " + uri);

        /// <summary>
        /// These throw NotSupportedException, where Android's platform services return a result.
        /// </summary>
        public Ticker CreateTicker() => throw new NotSupportedException();

        public string GetHash(string input) => throw new NotSupportedException();

        public string GetMD5Hash(string input) => throw new NotSupportedException();

        public Color GetNamedColor(string name) => throw new NotSupportedException();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => throw new NotSupportedException();

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void QuitApplication() => throw new NotSupportedException();

        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
    }

    class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    class FacebookInterstitialAds : IFacebookInterstitialAds
    {
        public void ShowAds() => Console.WriteLine("interstitial ad");
    }
}
