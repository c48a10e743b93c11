using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Jalnetro.ReadAndWrite.Licensing;
using THControls;

namespace RW8
{
    /// <summary>
    /// The running application as its start-up code drives it.
    /// </summary>
    public interface IApplicationClass
    {
        void ShowAppBar();

        void RunApplication();

        void ShutDownApp();

        IntPtr GetAppBarHandle();
    }

    /// <summary>
    /// Builds the application from the command line's user and admin folders and switches.
    /// </summary>
    public interface IApplicationClassFactory
    {
        IApplicationClass CreateApplicationClass(string cmdUserPath, string cmdAdminPath, bool doAX, bool doScan);
    }

    /// <summary>
    /// The application: loads the settings from the user folder, and joins the toolbar window and
    /// its buttons to the toolbar's controller. A UI framework supplies the window and runs it.
    /// </summary>
    public class ApplicationClass : IApplicationClass
    {
        /// <summary>
        /// The sign-in program, beside the application.
        /// </summary>
        private const string SignInProgram = "thlogin.exe";

        protected readonly IMyAppBar _appBar;
        protected readonly IToolBarControl _toolBar;
        protected readonly Storage _storage;
        protected readonly AppBarListener _appBarListener;
        protected IMenuListener _menuListener;

        private readonly string _cmdUserPath;
        private readonly string _cmdAdminPath;
        private readonly bool _doScan;

        /// <summary>
        /// Empty paths mean the user's own folder and that folder again for the admin files.
        /// doScan shows the Scan button; the toolbar itself makes no use of doAX.
        /// </summary>
        public ApplicationClass(string cmdUserPath, string cmdAdminPath, bool doAX, bool doScan, IMyAppBar appBar, IToolBarControl toolBar)
        {
            _cmdUserPath = cmdUserPath ?? string.Empty;
            _cmdAdminPath = cmdAdminPath ?? string.Empty;
            _doScan = doScan;
            _appBar = appBar;
            _toolBar = toolBar;

            bool networkUser = false;
            string userPath = _cmdUserPath != string.Empty && _cmdUserPath != "RunFromStick" ? _cmdUserPath : new UserManager().ResolveUserPath(ref networkUser);
            string adminPath = _cmdAdminPath != string.Empty ? _cmdAdminPath : userPath;
            Directory.CreateDirectory(userPath);

            _storage = new Storage(userPath, adminPath);
            ApplicationSettings.Instance.CurrentUserState.NetworkUser = networkUser;

            _appBarListener = new AppBarListener(_appBar, _toolBar, _storage);
            _appBar.Closing += AppBar_Closing;
        }

        /// <summary>
        /// Starts the toolbar's engines and lays out the toolbar from the settings.
        /// </summary>
        protected void Initialise()
        {
            _appBarListener.PassThoughCommandLineArgs(_cmdUserPath, _cmdAdminPath);
            _appBarListener.RegisterForTemplateMessage();
            _appBarListener.ChangeAppBar("Toggle Scan Visibility", !_doScan, this);
            _appBarListener.ApplyToolbarButtonGroup();
            _appBarListener.CloseRWLauncherApplication();
            _appBarListener.CloseSplashScreen();
        }

        /// <summary>
        /// The menus share the toolbar's settings storage.
        /// </summary>
        protected void InitialiseMenuListenerStorageProperty()
        {
            if (_menuListener != null)
            {
                _menuListener.StorageProperty = _appBarListener.StorageProperty;
            }
        }

        /// <summary>
        /// A licensed toolbar is marked so; otherwise the user is asked to sign in.
        /// </summary>
        protected void DoLicenceCheck()
        {
            if (CheckLicensing())
            {
                Activation.SetToolbarAsLicenced();
            }
            else
            {
                LaunchEmailAuthentication();
            }
        }

        /// <summary>
        /// Whether the licence of this machine or signed-in user lets the toolbar run.
        /// </summary>
        protected bool CheckLicensing()
        {
            RWLicence licence = new RWLicence();
            licence.Load();
            return !MarketDiscovery.IsUnlicencedUser(licence);
        }

        /// <summary>
        /// Starts the sign-in program, which checks the user's email address.
        /// </summary>
        protected void LaunchEmailAuthentication()
        {
            string signIn = Path.Combine(Licence.ApplicationPath, SignInProgram);
            if (!File.Exists(signIn))
            {
                Trace.WriteLine("Sign-in program not found: " + signIn);
                return;
            }
            try
            {
                Process.Start(signIn);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex);
            }
        }

        /// <summary>
        /// The toolbar gets its saved width before the one resize pass, which needs a width.
        /// </summary>
        public virtual void ShowAppBar()
        {
            _appBar.Visible = true;
            DoLicenceCheck();
            _appBar.Width = ApplicationSettings.Instance.AppBar.Width;
            _appBarListener.InitialBarResize();
            _appBarListener.ClickButtonsSavedInSettings();
        }

        public virtual void RunApplication()
        {
            System.Windows.Forms.Application.Run(_appBar.ThisAsWinForm);
        }

        public virtual void ShutDownApp()
        {
            _appBar.Close();
        }

        public virtual IntPtr GetAppBarHandle()
        {
            return _appBar.Handle;
        }

        private void AppBar_Closing(object sender, CancelEventArgs e)
        {
            _appBarListener.Dispose();
        }
    }
}
