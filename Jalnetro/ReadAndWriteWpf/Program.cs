using System;

namespace ReadAndWriteWpf
{
    internal static class Program
    {
        /// <summary>
        /// ReadAndWriteWpf.exe [userPath] [adminPath]: the folders of the user's and the
        /// administrator's settings; a missing path is passed on empty.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            var userPath = args.Length > 0 ? args[0] : string.Empty;
            var adminPath = args.Length > 1 ? args[1] : string.Empty;

            var applicationClass = new WpfApplicationClassFactory().CreateApplicationClass(userPath, adminPath, false, false);
            applicationClass.ShowAppBar();
            applicationClass.RunApplication();
        }
    }
}
