/*
 * Hosts the toolbar as a WPF application and keeps its look and state in step with the system and
 * the saved settings. The factory builds the app bar window and its view model, constructs
 * WpfApplicationClass around them, and only then initialises the bar. The constructor wires window
 * events, localisation, culture, the debug console, the account button, the voice speed window,
 * high contrast theming and a process monitor, all reading and writing the shared
 * ApplicationSettings.Instance. SystemParametersMonitor swaps the primary colour dictionary when
 * high contrast changes, and DragonListener tracks whether the natspeak process is running through
 * a process lookup and WMI events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading;
using Jalnetro.AppBar.Wpf;
using Jalnetro.ReadAndWrite;
using Jalnetro.ReadAndWrite.Licensing;
using Jalnetro.ReadAndWrite.UI;
using RW8;
using Windows.ApplicationModel;
using THControls;
using Color = System.Windows.Media.Color;
using ContextMenu = System.Windows.Forms.ContextMenu;
using Keys = System.Windows.Forms.Keys;
using MenuItem = System.Windows.Forms.MenuItem;
using NotifyIcon = System.Windows.Forms.NotifyIcon;
using Point = System.Drawing.Point;
using Screen = System.Windows.Forms.Screen;

namespace ReadAndWriteWpf
{
    /// <summary>
    /// Keeps the application's primary MaterialDesign colour dictionary matched to the system high
    /// contrast setting for the life of the object.
    /// </summary>
    internal class SystemParametersMonitor
    {
        /// <summary>
        /// Applies the right dictionary once at construction, then again on each later change, so
        /// the initial state does not depend on an event arriving.
        /// </summary>
        public SystemParametersMonitor()
        {
            ToggleHighContrastMode();
            System.Windows.SystemParameters.StaticPropertyChanged += SystemParameters_StaticPropertyChanged;
        }

        /// <summary>
        /// StaticPropertyChanged fires for many system parameters, so only the HighContrast name
        /// triggers a rebuild.
        /// </summary>
        private void SystemParameters_StaticPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HighContrast")
            {
                ToggleHighContrastMode();
            }
        }

        /// <summary>
        /// Replaces, rather than adds beside, the existing primary dictionary, so at most one
        /// dictionary is swapped per call and resource lookups do not resolve against a stale one.
        /// </summary>
        private void ToggleHighContrastMode()
        {
            // Remove existing Primary Dictionary.
            foreach (System.Windows.ResourceDictionary mergedDictionary in System.Windows.Application.Current.Resources
                         .MergedDictionaries)
            {
                // The match is case-insensitive because the source is lowered before the search,
                // so a source spelled "MaterialDesign/Primary" still matches.
                if (mergedDictionary.Source.ToString().ToLower().Contains("materialdesign/primary"))
                {
                    System.Windows.Application.Current.Resources.MergedDictionaries.Remove(mergedDictionary);
                    // Leaving the loop right after Remove is required, because continuing to
                    // enumerate a collection that has just been changed would throw.
                    break;
                }
            }

            // Add new either high contrast or default Primary Dictionary.
            var resource = "JalnetroColor.Purple";
            // High contrast always wins over the workplace theme, because CheckIsWorkplace is
            // consulted only when it is off.
            if (System.Windows.SystemParameters.HighContrast)
            {
                resource = "SystemColor";
            }
            else
            {
                resource = CheckIsWorkplace(resource);
            }

            var dictionary = new System.Windows.ResourceDictionary();
            // With high contrast on, this resolves to the pack URI ending in
            // Primary/SystemColor.xaml inside the application's own resources.
            dictionary.Source =
               new Uri(string.Format("pack://application:,,,/ResourceDictionaries/MaterialDesign/Primary/{0}.xaml",
                    resource));

            System.Windows.Application.Current.Resources.MergedDictionaries.Add(dictionary);
        }

        /// <summary>
        /// Outside the Workplace market the caller's name comes back unchanged. Inside it, the
        /// theme string must equal "#3B4956" exactly, an ordinal comparison, to select Dark. Any
        /// other value, including the same text in lowercase, selects Light.
        /// </summary>
        private string CheckIsWorkplace(string resourceName)
        {
            var settings = ApplicationSettings.Instance.AppBar;
            if (settings.Market != AppBarSettings.Marketplace.Workplace)
                return resourceName;

            else if (settings.WorkplaceTheme != "#3B4956")
                return "JalnetroColor.Light";

            else
                return "JalnetroColor.Dark";
        }
    }

    /// <summary>
    /// Keeps dragonSettings.DragonIsRunning in step with the natspeak process, but only while
    /// speech with Dragon is enabled and Dragon is installed.
    /// </summary>
    internal class DragonListener : IDisposable
    {
        /// <summary>
        /// Null until CreateManagementEventWatcher runs. DisposeManagementEventWatcher checks for
        /// that before stopping it.
        /// </summary>
        private ManagementEventWatcher dragonWatcher;
        private RW8.IDragonChecker dragonChecker;
        private RW8.IDragonSettings dragonSettings;

        private bool disposed = false;
        private const string dragonProcessName = "natspeak";
        private const string creationEventName = "__InstanceCreationEvent";
        private const string deletionEventName = "__InstanceDeletionEvent";
        /// <summary>
        /// WQL template whose {0} takes either the creation or the deletion event class. WITHIN 5
        /// asks WMI to poll for process changes every five seconds, so state updates can lag by
        /// that much.
        /// </summary>
        private const string wqlQuery = @"SELECT TargetInstance FROM {0} WITHIN 5 Where TargetInstance ISA 'Win32_Process' AND TargetInstance.Name LIKE 'natspeak.exe'";

        /// <summary>
        /// Takes the initial running state straight away and then re-checks it whenever
        /// UseSpeechWithDragon changes.
        /// </summary>
        public DragonListener(RW8.IDragonChecker dragonChecker, RW8.IDragonSettings dragonSettings)
        {
            this.dragonChecker = dragonChecker;
            this.dragonSettings = dragonSettings;

            ToggleDragonSetting();
            this.dragonSettings.PropertyChanged += DragonSettings_PropertyChanged;
        }

        private void CreateManagementEventWatcher()
        {
            // The scope is the local machine's CIMV2 namespace. EnablePrivileges is set before the
            // watcher is built from it.
            var managementScope = new ManagementScope(@"\\.\root\CIMV2");
            managementScope.Options.EnablePrivileges = true;
            // This local shadows the constant template and holds the formatted query for the
            // current running state.
            var wqlQuery = GetWqlQuery(dragonSettings.DragonIsRunning);
            dragonWatcher = new ManagementEventWatcher(managementScope, new EventQuery(wqlQuery));
            dragonWatcher.EventArrived += DragonWatcher_EventArrived;
            dragonWatcher.Start();
        }

        /// <summary>
        /// Each arrival is taken as a flip of the running state. The watcher is then re-armed for
        /// the opposite event: after a creation it listens for deletion, and after a deletion for
        /// creation.
        /// </summary>
        private void DragonWatcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            dragonSettings.DragonIsRunning = !dragonSettings.DragonIsRunning;
            var wqlQuery = GetWqlQuery(dragonSettings.DragonIsRunning);
            // The query can only be swapped while the watcher is stopped, so the order is Stop,
            // replace Query, then Start.
            dragonWatcher.Stop();
            dragonWatcher.Query = new EventQuery(wqlQuery);
            dragonWatcher.Start();
        }

        /// <summary>
        /// A running process selects the deletion event and a stopped one the creation event, so
        /// the watcher always waits for the next change away from the current state.
        /// </summary>
        private string GetWqlQuery(bool dragonIsRunning)
        {
            string eventName = dragonIsRunning ? deletionEventName : creationEventName;

            return string.Format(wqlQuery, eventName);
        }

        private void DragonSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(dragonSettings.UseSpeechWithDragon))
            {
                ToggleDragonSetting();
            }
        }

        private void ToggleProcessListener()
        {
            if (dragonSettings.UseSpeechWithDragon && dragonChecker.IsDragonInstalled())
            {
                dragonSettings.DragonIsRunning = IsDragonProcessRunning();

                CreateManagementEventWatcher();
            }
            else
            {
                DisposeManagementEventWatcher();
            }
        }

        /// <summary>
        /// Refreshes the running flag from a live process lookup. When Dragon is disabled or not
        /// installed, the flag is left as it was.
        /// </summary>
        private void ToggleDragonSetting()
        {
            if (dragonSettings.UseSpeechWithDragon && dragonChecker.IsDragonInstalled())
            {
                dragonSettings.DragonIsRunning = IsDragonProcessRunning();
            }
        }

        /// <summary>
        /// GetProcessesByName expects the name without ".exe", which is why the constant differs
        /// from the name in the WQL filter.
        /// </summary>
        private bool IsDragonProcessRunning() =>
            Process.GetProcessesByName(dragonProcessName).GetLength(0) > 0;

        #region IDisposable Implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated calls harmless. The disposing argument does not change
        /// what is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            DisposeManagementEventWatcher();

            disposed = true;
        }

        /// <summary>
        /// Detaches the handler after stopping, so no event arriving during teardown reaches
        /// DragonWatcher_EventArrived on a disposed watcher.
        /// </summary>
        private void DisposeManagementEventWatcher()
        {
            if (dragonWatcher != null)
            {
                dragonWatcher.Stop();
                dragonWatcher.EventArrived -= DragonWatcher_EventArrived;
                dragonWatcher.Dispose();
            }
        }
        #endregion
    }

    /// <summary>
    /// WPF specialisation of the shared application class. It also implements
    /// IApplicationActivation by forwarding to base methods, so the account view model, which
    /// receives this, can trigger licensing checks.
    /// </summary>
    internal class WpfApplicationClass : RW8.ApplicationClass, Jalnetro.ReadAndWrite.Licensing.IApplicationActivation
    {
        #region Private Members

        private Jalnetro.AppBar.Wpf.RWAppBar _wpfAppBar;
        System.Windows.Interop.WindowInteropHelper appBarInteropHelper;
        System.Windows.Application _app;

        private Jalnetro.ReadAndWrite.UI.VoiceSpeedWindow voiceSpeedWindow;
        private DragonListener dragonListener;
        private SystemParametersMonitor systemParametersMonitor;
        private Progress<bool> processMonitorProgress;
        private ProcessMonitor processMonitor;


        #endregion

        #region Class Specific 8.3 Methods

        THControls.IToolBarControl _toolbar;

        /// <summary>
        /// The order matters. Localisation resources are bound to the app bar before
        /// base.Initialise, the culture is resolved after it, and only then is the localized
        /// toolbar title read, so the title uses the resolved culture.
        /// </summary>
        public WpfApplicationClass(string cmdUserPath, string cmdAdminPath, bool doAX, bool doScan,
            RWAppBar appBar,
            RWAppBarViewModel toolBar,
            System.Windows.Application app) :
            base(cmdUserPath, cmdAdminPath, doAX, doScan, appBar, toolBar)
        {
            this._wpfAppBar = appBar;
            this._wpfAppBar.Closing += _wpfAppBar_Closing;
            this._wpfAppBar.Closed += _wpfAppBar_Closed;
            this._wpfAppBar.Loaded += _wpfAppBar_Loaded;
            _app = app;

            _toolbar = toolBar;
            RWLicence.SystemCulture = Thread.CurrentThread.CurrentCulture;

            InitialiseLocalisation();

            // Runs the shared initialisation, which the constructor places between localisation
            // setup and culture resolution.
            base.Initialise();

            this.InitialiseCulture();

            appBar.DataContext = toolBar;
            // The debug console is either shown or stopped here. Turning the setting on later
            // restarts it through Instance_PropertyChanged, but turning it off later has no
            // handler.
            if (ApplicationSettings.Instance.ShowDebugWindow)
            {
                DebugConsole.Instance.ShowWindow();
            }
            else
            {
                DebugConsole.Instance.Stop();
            }

            toolBar.SetButtonDefaultSizes();
            ApplicationSettings.Instance.ApplicationTitle = CommonControls.Resources.Instance.GetLocalizedValue("ToolbarTitle");

            // Account Button
            toolBar.AccountDataContext = new AccountViewModel(Activation.GetInstance(), this, CommonControls.Resources.Instance);

            appBar.accountButton.DataContext = toolBar.AccountDataContext;

            // Set the interface between the Menu (CLASS) and this application
            this._menuListener = new RW8.WpfMenuListener(this._appBarListener);

            base.InitialiseMenuListenerStorageProperty();

            ToggleVoiceSpeedWindow();

            ApplicationSettings.Instance.Speech.PropertyChanged += Speech_PropertyChanged;
            ApplicationSettings.Instance.PropertyChanged += Instance_PropertyChanged;
            systemParametersMonitor = new SystemParametersMonitor();

            _wpfAppBar.WindowPositionOrSizeChanged += _wpfAppBar_WindowPositionOrSizeChanged;

            // Started last, so a process detection can only be reported after the toolbar and its
            // windows are wired.
            StartProcessMonitor();
        }

        /// <summary>
        /// A bar saved as hidden is restored to its discoverable state only once the window has
        /// loaded.
        /// </summary>
        private void _wpfAppBar_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if(ApplicationSettings.Instance.AppBar.Hidden)
                this._wpfAppBar.ToggleDiscoverableAppBar();
        }

        private void StartProcessMonitor()
        {
            processMonitor = new ProcessMonitor(_toolbar);
            // Progress<T> raises ProgressChanged through the synchronization context captured when
            // it is constructed, which is why it is created here before the monitor starts.
            processMonitorProgress = new Progress<bool>();
            processMonitorProgress.ProgressChanged += ProcessMonitorProgress_ProgressChanged;
            processMonitor.Start(processMonitorProgress);
        }

        /// <summary>
        /// Acts only when the monitor reports true and still confirms ProcessFound. A Basic licence
        /// shows a modal notice and then shuts the app down. Any other licence type stops
        /// monitoring, closes open toolbar windows and puts the buttons into lockdown mode.
        /// </summary>
        private void ProcessMonitorProgress_ProgressChanged(object sender, bool e)
        {
            if(e && processMonitor.ProcessFound)
            {
                // The licence is loaded fresh at each detection rather than cached, so it reflects
                // the stored licence at that moment.
                var licence = new RWLicence();
                licence.Load();
                if(licence.LicenceType == LicenceType.Basic)
                {
                    var shutdownPopup = new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog
                    {
                        MessageText = CommonControls.Resources.Instance.GetLocalizedValue("PremiumFeatureOnlyAutoClose"),
                        WindowTitle = ApplicationSettings.Instance.ApplicationTitle
                    };
                    shutdownPopup.ShowDialog();
                    ShutDownApp();
                }
                else
                {
                    processMonitor.Stop();
                    var dialog = new Jalnetro_Presentation_Services.Common_Dialogs.MessageBoxDialog
                    {
                        MessageText = CommonControls.Resources.Instance.GetLocalizedValue("LockdownDetected"),
                        WindowTitle = ApplicationSettings.Instance.ApplicationTitle
                    };
                    dialog.ShowDialog();
                    _toolbar.CloseAllOpenWindows();
                    _toolbar.SetButtonStateForLockDownMode();
                }
            }
        }

        private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ApplicationSettings.Instance.ShowDebugWindow) && ApplicationSettings.Instance.ShowDebugWindow)
            {
                DebugConsole.Instance.Start(true);
                DebugConsole.Instance.ShowWindow();
            }
        }

        /// <summary>
        /// Persists the location on every move or resize, but the float width only while the bar is
        /// undocked, so docking never overwrites the saved floating width. Any failure while saving
        /// is swallowed, so it never escapes into the window event.
        /// </summary>
        private void _wpfAppBar_WindowPositionOrSizeChanged(object sender, System.EventArgs e)
        {
            try
            {
                ApplicationSettings.Instance.AppBar.StartupPosition = _wpfAppBar.Location;

                if (!_wpfAppBar.IsDocked)
                {
                    ApplicationSettings.Instance.AppBar.FloatWidth = _wpfAppBar.Width;
                }
                this._appBarListener.StorageProperty.SaveSettings();
            }
            catch (Exception)
            {
            }
        }

        private void Speech_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ApplicationSettings.Instance.Speech.UseVoiceSpeedHotKey))
            {
                ToggleVoiceSpeedWindow();
            }
        }

        /// <summary>
        /// Closing the voice speed window during Closing, before Closed triggers shutdown, keeps it
        /// from outliving the main bar.
        /// </summary>
        private void _wpfAppBar_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (voiceSpeedWindow != null)
            {
                voiceSpeedWindow.Close();
            }
        }

        private void _wpfAppBar_Closed(object sender, EventArgs e)
        {
            ShutDownApp();
        }

        /// <summary>
        /// Helper login processes are killed before Application.Shutdown, which ends the WPF
        /// message loop.
        /// </summary>
        public override void ShutDownApp()
        {
            CloseAdditionalProcesses();
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// The saved position is applied only if a rectangle of the saved width and 20 pixels high
        /// intersects some screen. Example: a position of (5000,0) with width 800 on a single
        /// 1920x1080 screen at (0,0) covers x 5000 to 5800, misses the screen, and the bar keeps
        /// its current location.
        /// </summary>
        public override void ShowAppBar()
        {
            foreach (Screen screen in Screen.AllScreens)
            {
                var size = new System.Drawing.Size(ApplicationSettings.Instance.AppBar.Width, 20);
                var rec = new Rectangle(ApplicationSettings.Instance.AppBar.StartupPosition, size);
                if (screen.Bounds.IntersectsWith(rec))
                {
                    _wpfAppBar.Location = ApplicationSettings.Instance.AppBar.StartupPosition;
                }
            }

            // Exam mode marks the toolbar as licensed directly and skips the base licence check.
            if(ApplicationSettings.Instance.AppBar.ExamMode)
            {
                Activation.SetToolbarAsLicenced();
            } 
            else
            {
                base.DoLicenceCheck();
            }
            
            ToolbarAnalytics.SetAppVersion();
            ToolbarAnalytics.SendApplicationOpenedEvent();

            this._appBarListener.SetupSpellCheckButtonState(ApplicationSettings.Instance.Spelling.ShowCheckIt); 
            this._appBarListener.SetButtonStatesForExamMode();
            this._appBarListener.HideSpecificFeaturesForLanguages();

            // The float rectangle, width and initial resize are set before Edge, so docking to the
            // saved edge starts from the restored sizes. DockType is cast directly to AppBarEdges.
            this._wpfAppBar.FloatAppBarRect = new CommonControls.RECT(0, 0, ApplicationSettings.Instance.AppBar.FloatWidth, 0);
            this._wpfAppBar.Width = ApplicationSettings.Instance.AppBar.Width;
            this._appBarListener.InitialBarResize();

            this._wpfAppBar.Edge = (AppBarEdges)ApplicationSettings.Instance.AppBar.DockType;
            this._appBarListener.ClickButtonsSavedInSettings();
        }

        /// <summary>
        /// Runs the Application, In this case a WPF application
        /// </summary>
        public override void RunApplication()
        {
            _app.Run(_wpfAppBar);
        }

        /// <summary>
        /// The interop helper is created once and reused. Its Handle is non-zero only once the
        /// window handle exists, which the factory ensures through EnsureHandle.
        /// </summary>
        public override IntPtr GetAppBarHandle()
        {
            if (appBarInteropHelper == null)
            {
                appBarInteropHelper = new System.Windows.Interop.WindowInteropHelper(_wpfAppBar);
            }

            return appBarInteropHelper.Handle;
        }

        /// <summary>
        /// When the hotkey setting is on, a new view model and window are built on each call, and
        /// the window starts fully transparent. When it is off, any existing window is closed.
        /// </summary>
        private void ToggleVoiceSpeedWindow()
        {
            if (ApplicationSettings.Instance.Speech.UseVoiceSpeedHotKey)
            {
                var viewModel = new VoiceSpeedViewModel(ApplicationSettings.Instance.Speech, SpeechHookListener.Instance);
                viewModel.FadeStarted += VoiceSpeedViewModel_FadeStarted;
                voiceSpeedWindow = new VoiceSpeedWindow();
                voiceSpeedWindow.DataContext = viewModel;
                voiceSpeedWindow.Opacity = 0;
            }
            else
            {
                if (voiceSpeedWindow != null)
                {
                    voiceSpeedWindow.Close();
                }
            }
        }

        /// <summary>
        /// Setting Topmost to false and then true re-applies it, bringing the window back above
        /// other topmost windows as the fade begins.
        /// </summary>
        private void VoiceSpeedViewModel_FadeStarted(object sender, EventArgs e)
        {
            voiceSpeedWindow.Topmost = false;
            voiceSpeedWindow.Topmost = true;
        }

        #endregion
        #region DisposeLesson

        /// <summary>
        /// External process windows close first, then every WPF window except the main app bar, and
        /// only then is the activation signed out.
        /// </summary>
        public void SignOut()
        {
            _appBarListener.CloseExternalProcessWindows();

            foreach (System.Windows.Window window in System.Windows.Application.Current.Windows)
            {
                if (!window.Equals(System.Windows.Application.Current.MainWindow))
                {
                    window.Close();
                }
            }

            Activation.GetInstance().SignOut();
        }

        private void InitialiseLocalisation()
        {
            CommonControls.Resources.Instance.Initialise(_wpfAppBar);
        }

        /// <summary>
        /// The saved language, installed language packs, the first-run flag, the base region and
        /// the UI culture together decide the startup language. The first-run flag is cleared so
        /// the first-run path is taken only once, and the setting is written only when the result
        /// differs.
        /// </summary>
        private void InitialiseCulture()
        {
            var savedLanguage = ApplicationSettings.Instance.AppBar.Language;
            var firstRun = ApplicationSettings.Instance.IsFirstTimeLoad;
            var baseRegion = GetBaseRegion();

            var resolvedLanguage = CommonControls.StartupLanguageResolver.ResolveStartupLanguage(
                savedLanguage,
                new CommonControls.LanguagePackDetector(null),
                firstRun,
                baseRegion,
                Thread.CurrentThread.CurrentUICulture.Name);

            if (firstRun)
                ApplicationSettings.Instance.IsFirstTimeLoad = false;

            if (resolvedLanguage != savedLanguage)
                ApplicationSettings.Instance.AppBar.Language = resolvedLanguage;

            // A resolved name that is not a valid culture falls back to en-GB, so SetCulture
            // always receives a usable culture.
            CultureInfo cultureInfo;
            try
            {
                cultureInfo = new CultureInfo(resolvedLanguage);
            }
            catch (CultureNotFoundException ex)
            {
                Trace.WriteLine("Resolved language '" + resolvedLanguage + "' is not a valid culture; falling back to en-GB: " + ex.Message);
                cultureInfo = new CultureInfo("en-GB");
            }

            // The culture is set before InvokeCultureChanged, so listeners see the new culture
            // when they are notified.
            CommonControls.Resources.Instance.SetCulture(cultureInfo);
            CommonControls.Resources.Instance.InvokeCultureChanged();
        }

        /// <summary>
        /// Uses the folder names under Locale beside the executable, the DefaultLocale app setting
        /// and the UI culture. Any failure, such as a missing Locale folder, is traced and yields
        /// null as the base region.
        /// </summary>
        private static string GetBaseRegion()
        {
            try
            {
                var installedLanguages = Directory
                    .GetDirectories(System.Windows.Forms.Application.StartupPath + "\\Locale")
                    .Select(Path.GetFileName)
                    .ToList();

                var configuredDefaultLocale = System.Configuration.ConfigurationManager.AppSettings["DefaultLocale"];
                var systemUiCulture = Thread.CurrentThread.CurrentUICulture.Name;

                return CommonControls.LocaleFolderResolver.ResolveBaseLocale(installedLanguages, configuredDefaultLocale, systemUiCulture);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Unable to resolve base region for startup language seeding: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are compiled away unless
        /// DesktopUWP is defined. When the setting says run on startup, it is overwritten from the
        /// task state: Disabled clears it, Enabled keeps it, and other states leave it alone.
        /// </summary>
        [Conditional("DesktopUWP")]
        private async void SetStartupSetting()
        {
            StartupTask task = await StartupTask.GetAsync(GetStartUpTaskName());
            if (ApplicationSettings.Instance.AppBar.RunOnStartUp)
            {
                switch (task.State)
                {
                    case StartupTaskState.Disabled:
                        ApplicationSettings.Instance.AppBar.RunOnStartUp = false;
                        break;

                    case StartupTaskState.Enabled:
                        ApplicationSettings.Instance.AppBar.RunOnStartUp = true;
                        break;

                    default:
                        break;
                }
            }

            // The subscription happens after the sync, so the setting change made above does not
            // trigger a request to the startup task.
            ApplicationSettings.Instance.AppBar.PropertyChanged += this.AppBar_PropertyChanged;
        }

        /// <summary>
        /// Pushes later changes of RunOnStartUp to the startup task, requesting enablement or
        /// disabling it.
        /// </summary>
        private async void AppBar_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ApplicationSettings.Instance.AppBar.RunOnStartUp))
            {
                var task = await StartupTask.GetAsync(GetStartUpTaskName());
                if (ApplicationSettings.Instance.AppBar.RunOnStartUp)
                {
                    await task.RequestEnableAsync();
                }
                else
                {
                    task.Disable();
                }
            }
        }

        /// <summary>
        /// The task name embeds the locale taken from the locale folder between a fixed prefix and
        /// suffix.
        /// </summary>
        private string GetStartUpTaskName()
        {
            var locale = Licence.GetInstance().LocaleFromLocaleFolder.ToString();
            return $"jalnetro.com.ReadWriteforWindows{locale}EnglishTask";
        }

        /// <summary>
        /// Process names are lowered before the lookup, so matching ignores case. Each Kill has its
        /// own catch, so one failure does not stop the rest, and the outer catch keeps an
        /// enumeration failure from blocking shutdown.
        /// </summary>
        private void CloseAdditionalProcesses()
        {
            try
            {
                var processesToClose = new List<string>
                {
                    "thlogin",
                    "thloginidp"
                };

                foreach (System.Diagnostics.Process process in Process.GetProcesses())
                {
                    if (processesToClose.Contains(process.ProcessName.ToLower()))
                    {
                        try
                        {
                            process.Kill();
                        }
                        catch (Exception)
                        {
                            // Do nothing
                        }
                    }
                }
            }
            catch { }
        }

        #endregion

        bool Jalnetro.ReadAndWrite.Licensing.IApplicationActivation.CheckLicensing()
        {
            return base.CheckLicensing();
        }

        void Jalnetro.ReadAndWrite.Licensing.IApplicationActivation.LaunchEmailAuthentication()
        {
            base.LaunchEmailAuthentication();
        }
    }

    /// <summary>
    /// The window handle is forced into existence before the view model and application class are
    /// built. appBar.Initialise runs only after the application class has subscribed to the bar's
    /// events.
    /// </summary>
    class WpfApplicationClassFactory : RW8.IApplicationClassFactory
    {
        public RW8.IApplicationClass CreateApplicationClass(string cmdUserPath, string cmdAdminPath, bool doAX, bool doScan)
        {
            App app = new App();
            var appBar = new Jalnetro.AppBar.Wpf.RWAppBar();
            appBar.EnsureHandle();
            var appBarViewModel = new RWAppBarViewModel(appBar);


            var applicationClass = new WpfApplicationClass(cmdUserPath, cmdAdminPath, doAX, doScan, appBar, appBarViewModel, app);
            appBar.Initialise();
            return applicationClass;
        }
    }
}
