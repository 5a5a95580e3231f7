// Device stand-in: the phone's Xamarin.Forms platform (what Xamarin.Forms.Platform.Android is on a
// device), run headless. Platform services, one UI thread with its SynchronizationContext, timers
// and the animation ticker, the lifecycle of visible pages (platform-enabled, Appearing and
// Disappearing), alerts/sheets/prompts held until the screen answers them, saved
// Application.Properties, and OpenUri reported on the screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    /// <summary>
    /// The phone. Start() once per process, then Run(() => new App()) hands it the app and returns
    /// the screen. Invoke runs code on the UI thread; Settle waits until the app is idle.
    /// </summary>
    public static class Phone
    {
        internal static UiThread Ui;
        /// <summary>Open alerts, action sheets, prompts and picker lists (AlertArguments, ActionSheetArguments, PromptArguments, Picker), oldest first.</summary>
        internal static readonly List<object> Dialogs = new List<object>();
        static readonly List<string> _notes = new List<string>();
        static readonly HashSet<Page> _shown = new HashSet<Page>();
        static Page _mainPage;

        /// <summary>The phone's storage folder: ELLEVEL_HOME, else ElleVel in the user's local data.</summary>
        public static string Home => Environment.GetEnvironmentVariable("ELLEVEL_HOME")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ElleVel");

        public static void Start()
        {
            if (Ui != null) return;
            Ui = new UiThread();
            Device.PlatformServices = new PlatformServices();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.info = new PhoneInfo();
            Ticker.SetDefault(new UiTicker());
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertiesFile>();
            Invoke(() =>
            {
                MessagingCenter.Subscribe<Page, AlertArguments>(Dialogs, "Xamarin.SendAlert", (p, a) => Dialogs.Add(a));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(Dialogs, "Xamarin.ShowActionSheet", (p, a) => Dialogs.Add(a));
                MessagingCenter.Subscribe<Page, PromptArguments>(Dialogs, "Xamarin.SendPrompt", (p, a) => Dialogs.Add(a));
            });
        }

        /// <summary>Creates the app on the UI thread, starts it as a phone would and returns the screen once it is idle.</summary>
        public static Screen Run(Func<Application> createApp)
        {
            Invoke(() =>
            {
                _shown.Clear();
                _mainPage = null;
                Dialogs.Clear();
                createApp().SendStart();
            });
            Settle();
            return new Screen();
        }

        public static T Invoke<T>(Func<T> func)
        {
            if (Thread.CurrentThread == Ui.Thread) return func();
            T result = default;
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Ui.Post(_ =>
                {
                    try { result = func(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                }, null);
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        public static void Invoke(Action action) => Invoke<object>(() => { action(); return null; });

        /// <summary>
        /// Waits until the UI queue is empty and no async handler (async void, which includes the web
        /// view's loads) is still running, or an alert waits for an answer; at most the timeout (30 s).
        /// </summary>
        public static void Settle(TimeSpan? timeout = null)
        {
            var end = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(30));
            for (int quiet = 0; quiet < 3 && DateTime.UtcNow < end;)
            {
                Thread.Sleep(20);
                quiet = Invoke(() => Ui.Idle || Dialogs.Count > 0) ? quiet + 1 : 0;
            }
        }

        /// <summary>A line for the next screen (an opened URI, an unhandled exception).</summary>
        internal static void Note(string text)
        {
            lock (_notes) _notes.Add(text);
        }

        internal static List<string> TakeNotes()
        {
            lock (_notes)
            {
                var notes = _notes.ToList();
                _notes.Clear();
                return notes;
            }
        }

        /// <summary>The page on top: the last modal page, else MainPage.</summary>
        internal static Page TopPage()
        {
            var app = Application.Current;
            return app?.NavigationProxy.ModalStack.LastOrDefault() ?? app?.MainPage;
        }

        /// <summary>The pages a phone shows now: the top page and, within it, each container's current page, a flyout's menu and detail.</summary>
        internal static List<Page> VisiblePages()
        {
            var pages = new List<Page>();
            void Add(Page page)
            {
                if (page == null) return;
                pages.Add(page);
                if (page is FlyoutPage flyout)
                {
                    Add(flyout.Detail);
                    Add(flyout.Flyout);
                }
                else if (page is IPageContainer<Page> container)
                {
                    Add(container.CurrentPage);
                }
            }
            Add(TopPage());
            return pages;
        }

        /// <summary>
        /// Runs on the UI thread whenever its queue empties: pages that left the screen get
        /// Disappearing, pages that came on it are platform-enabled and get Appearing, and web views
        /// on them start loading.
        /// </summary>
        internal static void Reconcile()
        {
            // A new MainPage replaces the whole screen, modal pages included, as on a phone.
            var app = Application.Current;
            if (app?.MainPage != _mainPage)
            {
                if (_mainPage != null)
                    while (app.NavigationProxy.ModalStack.Count > 0) app.NavigationProxy.PopModalAsync(false);
                _mainPage = app?.MainPage;
            }
            for (int round = 0; round < 10; round++)
            {
                var visible = VisiblePages();
                var gone = _shown.Where(p => !visible.Contains(p)).ToList();
                var come = visible.Where(p => !_shown.Contains(p)).ToList();
                if (gone.Count == 0 && come.Count == 0) break;
                foreach (var page in gone)
                {
                    _shown.Remove(page);
                    page.SendDisappearing();
                }
                foreach (var page in come)
                {
                    _shown.Add(page);
                    page.IsPlatformEnabled = true;
                    page.SendAppearing();
                }
            }
            foreach (var page in _shown.ToList())
            {
                Web.AttachAll(page);
                AttachPickers(page);
            }
        }

        static readonly ConditionalWeakTable<Picker, object> _pickers = new ConditionalWeakTable<Picker, object>();

        /// <summary>As the Android picker does: Focus() opens the picker's list as a dialog (shown even when the picker itself is hidden); closing it takes the focus away.</summary>
        static void AttachPickers(Element element)
        {
            if (element is Picker picker && !_pickers.TryGetValue(picker, out _))
            {
                _pickers.Add(picker, null);
                picker.FocusChangeRequested += (s, e) =>
                {
                    Dialogs.Remove(picker);
                    if (e.Focus) Dialogs.Add(picker);
                    ((IElementController)picker).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, e.Focus);
                    e.Result = true;
                };
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (!(child is Page)) AttachPickers(child);
            }
        }
    }

    /// <summary>The UI thread: runs posted work in order; async continuations come back to it.</summary>
    sealed class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        int _operations;
        public readonly Thread Thread;

        public UiThread()
        {
            Thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            Thread.Start();
        }

        public bool Idle => _queue.Count == 0 && Volatile.Read(ref _operations) == 0;

        public override void Post(SendOrPostCallback d, object state) => _queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Phone.Invoke(() => d(state));

        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

        public override SynchronizationContext CreateCopy() => this;

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var work in _queue.GetConsumingEnumerable())
            {
                try
                {
                    work();
                    if (_queue.Count == 0) Phone.Reconcile();
                }
                catch (Exception e)
                {
                    // On a phone the app would crash; here the screen shows it and the app goes on.
                    Phone.Note($"[error] {e.GetType().Name}: {e.Message}");
                    Console.Error.WriteLine(e);
                }
            }
        }
    }

    sealed class PlatformServices : IPlatformServices
    {
        static readonly HashSet<Timer> Timers = new HashSet<Timer>();
        internal static readonly HttpClient Http = new HttpClient();

        public bool IsInvokeRequired => Thread.CurrentThread != Phone.Ui.Thread;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => Phone.Ui.Post(_ => action(), null);

        public Ticker CreateTicker() => new UiTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Large: return 18;
                case NamedSize.Header: case NamedSize.Title: return 22;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new Storage(Path.Combine(Phone.Home, "store"));

        public void OpenUriAction(Uri uri) => Phone.Note($"[opened] {uri}");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    lock (Timers) Timers.Remove(timer);
                    timer.Dispose();
                }
            }), null, Timeout.Infinite, Timeout.Infinite);
            lock (Timers) Timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => Phone.Note("[quit]");

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
    }

    /// <summary>The animation ticker: a 16 ms timer whose ticks run on the UI thread.</summary>
    sealed class UiTicker : Ticker
    {
        Timer _timer;

        protected override void EnableTimer() => _timer = new Timer(_ => Phone.Ui.Post(__ => SendSignals(), null), null, 16, 16);

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    sealed class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Application.Properties kept in properties.xml in the phone's folder.</summary>
    sealed class PropertiesFile : IDeserializer
    {
        static string FilePath => Path.Combine(Phone.Home, "properties.xml");
        static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            if (!File.Exists(FilePath)) return Task.FromResult<IDictionary<string, object>>(null);
            using (var stream = File.OpenRead(FilePath))
            {
                return Task.FromResult((IDictionary<string, object>)Serializer.ReadObject(stream));
            }
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            Directory.CreateDirectory(Phone.Home);
            using (var stream = File.Create(FilePath))
            {
                Serializer.WriteObject(stream, new Dictionary<string, object>(properties));
            }
            return Task.CompletedTask;
        }
    }

    /// <summary>The app's private storage (the image cache uses it), a folder on disk.</summary>
    sealed class Storage : IIsolatedStorageFile
    {
        readonly string _root;

        public Storage(string root) => _root = root;

        string Full(string path) => Path.Combine(_root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
    }
}
