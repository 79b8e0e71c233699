// Stand-in for the Android device and the Forms Android platform around the app: it starts the
// Application and the activity the way Android does, keeps the one UI thread, answers dialogs,
// tracks which pages are on screen (appearing/disappearing, IsPlatformEnabled, renderers) and
// passes back presses, sleep, resume and intents to the app. Tests and the host drive it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>A DisplayAlert, DisplayActionSheet or DisplayPromptAsync the app opened.</summary>
    public sealed class Dialog
    {
        public string Kind { get; internal set; }          // "alert", "actionsheet" or "prompt"
        public Page Page { get; internal set; }
        public string Title { get; internal set; }
        public string Message { get; internal set; }
        /// <summary>The buttons in screen order (for a prompt: accept and cancel).</summary>
        public IReadOnlyList<string> Buttons { get; internal set; }
        public string Cancel { get; internal set; }
        public bool IsOpen { get; internal set; } = true;
        /// <summary>The button text (or for a prompt the typed text) it was answered with.</summary>
        public string Answer { get; internal set; }
        internal Action<string> Complete;

        public override string ToString() =>
            $"[{Kind}] {Title}: {Message} ({string.Join(" | ", Buttons)})" + (IsOpen ? "" : " -> " + (Answer ?? "(none)"));
    }

    public static class Phone
    {
        static readonly object gate = new object();
        static UiThread ui;
        static bool platformInstalled;
        // MessagingCenter holds its subscribers weakly: this one must live as long as the platform.
        static readonly object subscriber = new object();
        static Application shownApp;
        static readonly List<Page> appeared = new List<Page>();
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        /// <summary>The UI thread (created on first use).</summary>
        public static UiThread Ui
        {
            get
            {
                lock (gate)
                {
                    if (ui == null)
                    {
                        poolBaseline = Math.Max(0, PoolBusy());
                        ui = new UiThread();
                    }
                    return ui;
                }
            }
        }

        public static global::Android.App.Application AndroidApplication { get; private set; }
        public static global::Android.App.Activity Activity { get; internal set; }

        /// <summary>Set when the activity ended (back on the root page, or Quit).</summary>
        public static bool Finished { get; private set; }

        /// <summary>Every dialog the app opened, in order.</summary>
        public static readonly List<Dialog> Dialogs = new List<Dialog>();

        /// <summary>Answers (button texts, or typed text for a prompt) for the next dialogs, in order.</summary>
        public static readonly Queue<string> Answers = new Queue<string>();

        /// <summary>When true (the default), a dialog with no queued answer is answered at once with
        /// Cancel (for an action sheet without Cancel: its first button). When false it stays open
        /// until Answer is called.</summary>
        public static bool AutoAnswer { get; set; } = true;

        /// <summary>URIs the app asked Forms to open (Device.OpenUri).</summary>
        public static readonly List<string> OpenedUris = new List<string>();

        /// <summary>Exceptions that reached the UI thread unhandled.</summary>
        public static IReadOnlyList<Exception> Errors => Ui.Errors;

        // ---- starting ----

        /// <summary>Makes a folder the app's private storage: Essentials' AppDataDirectory and the
        /// app's Personal / ApplicationData folders (where the database lives), as on Android.</summary>
        public static void UseDataFolder(string folder)
        {
            // On Android, Personal is the app's files folder and ApplicationData its .config
            // subfolder; .NET on Linux takes them from XDG_DOCUMENTS_DIR and XDG_CONFIG_HOME (and
            // answers "" for a folder that does not exist, so both are created).
            folder = System.IO.Path.GetFullPath(folder);
            var config = System.IO.Path.Combine(folder, ".config");
            System.IO.Directory.CreateDirectory(config);
            Environment.SetEnvironmentVariable("ELRITO_DATA_DIR", folder);
            Environment.SetEnvironmentVariable("HOME", folder);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
        }

        /// <summary>Starts the app as Android does, on the UI thread: the Application (its
        /// (IntPtr, JniHandleOwnership) constructor, then OnCreate), then the launcher activity
        /// (OnCreate with a new Bundle, OnStart, OnResume); then waits until idle. The data folder is
        /// ELRITO_DATA_DIR, else ELRITO under the user's local app data (see UseDataFolder).</summary>
        public static TActivity Start<TApplication, TActivity>(TimeSpan? idleLimit = null)
            where TApplication : global::Android.App.Application
            where TActivity : global::Android.App.Activity, new()
        {
            var dir = Environment.GetEnvironmentVariable("ELRITO_DATA_DIR");
            if (string.IsNullOrEmpty(dir))
                dir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ELRITO");
            UseDataFolder(dir);
            // Each start is a new app process: Forms is not initialised yet.
            Finished = false;
            Forms.IsInitialized = false;
            Ui.Invoke(() =>
            {
                var app = (TApplication)Activator.CreateInstance(typeof(TApplication), IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
                AndroidApplication = app;
                app.OnCreate();
            });
            TActivity activity = null;
            Ui.Invoke(() =>
            {
                activity = new TActivity();
                Activity = activity;
                activity.PerformCreate(new global::Android.OS.Bundle());
            });
            Idle(idleLimit);
            return activity;
        }

        // ---- the UI thread ----

        public static void Run(Action action) => Ui.Invoke(action);

        public static T Run<T>(Func<T> func)
        {
            T result = default;
            Ui.Invoke(() => result = func());
            return result;
        }

        /// <summary>Starts the async work on the UI thread and waits (off the UI thread) for it.</summary>
        public static void Run(Func<Task> func, TimeSpan? limit = null)
        {
            if (Ui.IsCurrent) throw new InvalidOperationException("Run(Func<Task>) would deadlock on the UI thread");
            Task task = null;
            Ui.Invoke(() => task = func());
            if (task == null) return;
            if (!task.Wait(limit ?? TimeSpan.FromSeconds(30)) ) throw new TimeoutException("the UI work did not finish in time");
            task.GetAwaiter().GetResult();
        }

        /// <summary>Waits until the UI thread has nothing queued or due and no thread-pool work is
        /// queued or running (async work of the app), for a short quiet spell. False when the limit
        /// (default 10 s) passed first.</summary>
        public static bool Idle(TimeSpan? limit = null)
        {
            if (Ui.IsCurrent) throw new InvalidOperationException("Idle cannot wait on the UI thread");
            var end = DateTime.UtcNow + (limit ?? TimeSpan.FromSeconds(10));
            int quiet = 0;
            while (DateTime.UtcNow < end)
            {
                if (Ui.IsIdle && PoolIdle()) { if (++quiet >= 4) return true; }
                else quiet = 0;
                Thread.Sleep(5);
            }
            return false;
        }

        /// <summary>Thread-pool threads busy with work that is not the app's (e.g. a test runner
        /// waiting for its test): the fewest seen, starting from before the app ran.</summary>
        static int poolBaseline = int.MaxValue;

        static int PoolBusy()
        {
            ThreadPool.GetMaxThreads(out var max, out _);
            ThreadPool.GetAvailableThreads(out var available, out _);
            var busy = max - available;
            if (Thread.CurrentThread.IsThreadPoolThread) busy--;
            return busy;
        }

        static bool PoolIdle()
        {
            if (ThreadPool.PendingWorkItemCount > 0) return false;
            var busy = PoolBusy();
            if (busy < poolBaseline) poolBaseline = busy;
            return busy <= poolBaseline;
        }

        // ---- what is on screen ----

        public static Application App => Application.Current;

        public static Page MainPage => Application.Current?.MainPage;

        /// <summary>Modal pages (PrivaLix layers among them), bottom first.</summary>
        public static IReadOnlyList<Page> ModalStack =>
            Application.Current?.NavigationProxy?.ModalStack ?? (IReadOnlyList<Page>)new Page[0];

        /// <summary>The page the user sees: the top modal page, else the main page, followed through
        /// the detail of a menu page, the current page of a navigation or tabbed page.</summary>
        public static Page VisiblePage
        {
            get
            {
                var modals = ModalStack;
                var top = modals.Count > 0 ? modals[modals.Count - 1] : MainPage;
                while (true)
                {
                    var inner = Inner(top);
                    if (inner == null) return top;
                    top = inner;
                }
            }
        }

        /// <summary>The menu page of a MasterDetailPage / FlyoutPage main page, or null.</summary>
        public static Page MenuPage => MainPage switch
        {
            MasterDetailPage m => m.Master,
            FlyoutPage f => f.Flyout,
            _ => null,
        };

        public static bool MenuOpen
        {
            get => MainPage switch { MasterDetailPage m => m.IsPresented, FlyoutPage f => f.IsPresented, _ => false };
            set
            {
                if (MainPage is MasterDetailPage m) m.IsPresented = value;
                else if (MainPage is FlyoutPage f) f.IsPresented = value;
            }
        }

        /// <summary>The page shown inside a container page (detail, current page), or null.</summary>
        public static Page Inner(Page p) => p switch
        {
            MasterDetailPage m => m.Detail,
            FlyoutPage f => f.Detail,
            NavigationPage n => n.CurrentPage,
            TabbedPage t => t.CurrentPage,
            CarouselPage c => c.CurrentPage,
            _ => null,
        };

        /// <summary>The renderer the platform made for an element, or null.</summary>
        public static IVisualElementRenderer RendererOf(VisualElement element) =>
            renderers.TryGetValue(element, out var r) ? r : null;

        // ---- dialogs ----

        public static Dialog OpenDialog
        {
            get { lock (Dialogs) return Dialogs.LastOrDefault(d => d.IsOpen); }
        }

        /// <summary>Answers the open dialog with a button text (or typed text for a prompt).</summary>
        public static void Answer(string text)
        {
            var d = OpenDialog ?? throw new InvalidOperationException("no dialog is open");
            Ui.Invoke(() => Close(d, text));
        }

        static void Close(Dialog d, string text)
        {
            if (!d.IsOpen) return;
            d.IsOpen = false;
            d.Answer = text;
            d.Complete(text);
        }

        static void Open(Dialog d)
        {
            lock (Dialogs) Dialogs.Add(d);
            string answer = null;
            bool have = false;
            lock (Answers) if (Answers.Count > 0) { answer = Answers.Dequeue(); have = true; }
            if (!have && AutoAnswer)
            {
                answer = d.Kind == "actionsheet" ? (d.Cancel ?? d.Buttons.FirstOrDefault()) : d.Cancel;
                have = true;
            }
            // As on a phone, the answer comes after the call that opened the dialog has returned.
            if (have) Ui.Enqueue(() => Close(d, answer));
        }

        // ---- device events ----

        /// <summary>The back key: the activity's OnBackPressed on the UI thread, then idle.</summary>
        public static void Back() { Ui.Invoke(() => Activity?.OnBackPressed()); Idle(); }

        /// <summary>The app goes to the background (activity paused and stopped), then idle.</summary>
        public static void Sleep() { Ui.Invoke(() => Activity?.PerformPause()); Idle(); }

        /// <summary>The app comes back to the foreground, then idle.</summary>
        public static void Resume() { Ui.Invoke(() => Activity?.PerformResume()); Idle(); }

        /// <summary>An intent for the running activity (e.g. a notification tap), then idle.</summary>
        public static void NewIntent(global::Android.Content.Intent intent) { Ui.Invoke(() => Activity?.PerformNewIntent(intent)); Idle(); }

        // ---- the platform side (called by Forms.Init, the activity and the services) ----

        internal static void InstallPlatform(global::Android.Content.Context activity, string[] flags)
        {
            var first = !platformInstalled;
            platformInstalled = true;
            if (first)
            {
                Device.PlatformServices = new PlatformServices(Ui);
                Device.Info = new PhoneScreen();
                Device.SetIdiom(TargetIdiom.Phone);
                Device.SetFlags(flags);
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, a) =>
                    Open(new Dialog
                    {
                        Kind = "alert", Page = page, Title = a.Title, Message = a.Message, Cancel = a.Cancel,
                        Buttons = new[] { a.Accept, a.Cancel }.Where(b => b != null).ToList(),
                        Complete = text => a.SetResult(a.Accept != null && text == a.Accept),
                    }));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, a) =>
                    Open(new Dialog
                    {
                        Kind = "actionsheet", Page = page, Title = a.Title, Message = null, Cancel = a.Cancel,
                        Buttons = new[] { a.Destruction }.Concat(a.Buttons ?? new string[0]).Concat(new[] { a.Cancel }).Where(b => b != null).ToList(),
                        Complete = text => a.SetResult(text),
                    }));
                MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, (page, a) =>
                    Open(new Dialog
                    {
                        Kind = "prompt", Page = page, Title = a.Title, Message = a.Message, Cancel = a.Cancel,
                        Buttons = new[] { a.Accept, a.Cancel }.Where(b => b != null).ToList(),
                        Complete = text => a.SetResult(text == a.Cancel ? null : text),
                    }));
                Ui.QueueEmptied += UpdateScreen;
            }
            // The app's assemblies, so their [assembly: Dependency] and [assembly: ExportRenderer]
            // are found even before anything in them has been loaded.
            var extra = new List<Assembly>();
            foreach (var name in new[] { "PrivaLix", "ELRITO" })
            {
                try { extra.Add(Assembly.Load(name)); } catch (Exception) { }
            }
            if (activity != null) extra.Add(activity.GetType().Assembly);
            Registrar.ExtraAssemblies = extra.Distinct().ToArray();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        internal static void Show(Application app)
        {
            lock (appeared) appeared.Clear();
            shownApp = app;
            Ui.Enqueue(UpdateScreen);
        }

        internal static void ActivityEnded(global::Android.App.Activity activity)
        {
            if (activity == Activity) Finished = true;
        }

        internal static void RecordOpenedUri(Uri uri)
        {
            lock (OpenedUris) OpenedUris.Add(uri.OriginalString);
            Console.WriteLine("[forms] open " + uri.OriginalString);
        }

        /// <summary>Back as the Forms platform takes it: the top modal page first (closed unless it
        /// handles back itself), then the main page (navigation pop, menu close). False when nothing
        /// took it.</summary>
        internal static bool SendBackToForms()
        {
            var app = Application.Current;
            if (app == null) return false;
            var modals = ModalStack;
            if (modals.Count > 0)
            {
                var top = modals[modals.Count - 1];
                if (!top.SendBackButtonPressed()) _ = app.NavigationProxy.PopModalAsync();
                return true;
            }
            return app.MainPage?.SendBackButtonPressed() ?? false;
        }

        /// <summary>Runs on the UI thread whenever its queue has run empty: pages newly on screen get
        /// IsPlatformEnabled, renderers for their elements, and appearing; pages gone get disappearing.</summary>
        static void UpdateScreen()
        {
            var app = Application.Current;
            if (app == null || app != shownApp || Finished) return;

            // Everything rendered: the main page and every modal page with their inner pages.
            var shown = new List<Page>();
            Chain(app.MainPage, shown);
            var modals = ModalStack;
            foreach (var m in modals) Chain(m, shown);

            // What appears: the top modal page (it covers the pages below) or the main page.
            var visible = new List<Page>();
            Chain(modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage, visible);

            foreach (var page in shown)
            {
                if (!page.IsPlatformEnabled) page.IsPlatformEnabled = true;
                CreateRenderers(page);
            }

            List<Page> gone, come;
            lock (appeared)
            {
                gone = appeared.Where(p => !visible.Contains(p)).ToList();
                come = visible.Where(p => !appeared.Contains(p)).ToList();
                appeared.Clear();
                appeared.AddRange(visible);
            }
            foreach (var p in gone) ((IPageController)p).SendDisappearing();
            foreach (var p in come) ((IPageController)p).SendAppearing();
        }

        static void Chain(Page page, List<Page> list)
        {
            if (page == null || list.Contains(page)) return;
            list.Add(page);
            switch (page)
            {
                case MasterDetailPage m: Chain(m.Master, list); Chain(m.Detail, list); break;
                case FlyoutPage f: Chain(f.Flyout, list); Chain(f.Detail, list); break;
                default: Chain(Inner(page), list); break;
            }
        }

        static void CreateRenderers(Element element)
        {
            if (element is VisualElement ve && !(element is Page) && !renderers.TryGetValue(ve, out _))
            {
                var type = Registrar.Registered.GetHandlerTypeForObject(ve);
                if (type != null && typeof(IVisualElementRenderer).IsAssignableFrom(type))
                {
                    try
                    {
                        var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(global::Android.Content.Context) }, null);
                        var renderer = (IVisualElementRenderer)(ctor != null ? ctor.Invoke(new object[] { Activity }) : Activator.CreateInstance(type, true));
                        renderers.Add(ve, renderer);
                        renderer.SetElement(ve);
                    }
                    catch (Exception e)
                    {
                        // On a device this would crash the app; here it is recorded and the screen goes on.
                        if (!renderers.TryGetValue(ve, out _)) renderers.Add(ve, null);
                        var error = e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
                        lock (Ui.Errors) Ui.Errors.Add(error);
                        Console.Error.WriteLine("[ui] renderer " + type.Name + " failed: " + error);
                    }
                }
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                if (!(child is Page)) CreateRenderers(child);
        }
    }
}
