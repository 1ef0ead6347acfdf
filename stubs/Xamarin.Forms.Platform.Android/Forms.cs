// Stand-in for Xamarin.Forms.Platform.Android's Forms.Init: installs Xamarin.Forms' platform hooks for a
// phone with no real platform (RuntimePlatform "Android", a main-thread queue that the text screen drains).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        internal static readonly BlockingCollection<Action> MainQueue = new BlockingCollection<Action>();
        internal static Thread MainThread;

        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            if (IsInitialized)
            {
                return;
            }
            MainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new MainContext());
            Device.PlatformServices = new HostServices();
            Device.Info = new HostDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, HostResources>();
            IsInitialized = true;
        }

        internal static void Post(Action action)
        {
            MainQueue.Add(action);
        }

        class MainContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Forms.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == MainThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    Forms.Post(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }

        class HostResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class HostDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// A fixed 1080 by 1920 pixel screen at scale 3, where Xamarin.Forms on Android reads
            /// the device's display.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class HostTicker : Ticker
        {
            Timer _timer;

            protected override void EnableTimer()
            {
                _timer = new Timer(_ => Forms.Post(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        class HostServices : IPlatformServices
        {
            static readonly HttpClient Http = new HttpClient();

            public bool IsInvokeRequired => Thread.CurrentThread != MainThread;
            /// <summary>
            /// Always Light here, where Android reports the system theme.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => Forms.Post(action);
            public Ticker CreateTicker() => new HostTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                var sb = new StringBuilder();
                foreach (var b in MD5.HashData(Encoding.UTF8.GetBytes(input)))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Title: return 24;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Body:
                    case NamedSize.Subtitle: return 16;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Http.GetStreamAsync(uri, cancellationToken);

            /// <summary>
            /// Throws in this stub, unlike Android, which returns isolated storage.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            /// <summary>
            /// Only prints the link here, unlike Android, which opens it in another app.
            /// </summary>
            public void OpenUriAction(Uri uri) => Console.WriteLine("(opens " + uri + ")");

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Forms.Post(() =>
                {
                    if (callback())
                    {
                        timer.Change(interval, Timeout.InfiniteTimeSpan);
                    }
                    else
                    {
                        timer.Dispose();
                    }
                }), null, interval, Timeout.InfiniteTimeSpan);
            }

            /// <summary>
            /// Does nothing here, unlike Android, which finishes the activity.
            /// </summary>
            public void QuitApplication()
            {
            }

            /// <summary>
            /// Always a zero size here, where Android measures the native view.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
        }
    }
}
