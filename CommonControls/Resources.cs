using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;

namespace CommonControls
{
    /// <summary>
    /// The application's localised strings (Resources.resx, compiled into the Resources assembly,
    /// and its satellite cultures), read in the culture last set.
    /// </summary>
    public sealed class Resources : IResources
    {
        private static readonly Resources instance = new Resources();

        private readonly ResourceManager resourceManager = new ResourceManager("CommonControls.Resources", Assembly.Load("Resources"));
        private CultureInfo culture = CultureInfo.CurrentUICulture;

        private Resources()
        {
        }

        public static Resources Instance
        {
            get { return instance; }
        }

        public event EventHandler CultureChanged;

        /// <summary>
        /// Makes the main window follow the reading direction of the culture from now on.
        /// </summary>
        public void Initialise(FrameworkElement mainWindow)
        {
            CultureChanged += (sender, e) => mainWindow.FlowDirection = culture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        }

        /// <summary>
        /// The string for the key in the current culture; the key itself when no string has it.
        /// </summary>
        public string GetLocalizedValue(string key)
        {
            return resourceManager.GetString(key, culture) ?? key;
        }

        /// <summary>
        /// Reads the strings in the given culture (also the thread's UI culture) and raises
        /// CultureChanged when it differs from the current one.
        /// </summary>
        public void SetCulture(CultureInfo culture)
        {
            if (culture.Name == this.culture.Name)
            {
                return;
            }
            this.culture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            InvokeCultureChanged();
        }

        public void InvokeCultureChanged()
        {
            CultureChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
