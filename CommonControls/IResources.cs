using System;
using System.Globalization;

namespace CommonControls
{
    /// <summary>
    /// The localised strings of the application and the culture they are read in.
    /// </summary>
    public interface IResources
    {
        /// <summary>
        /// Raised after the culture has changed, so that shown texts can be read again.
        /// </summary>
        event EventHandler CultureChanged;

        string GetLocalizedValue(string key);

        void SetCulture(CultureInfo culture);
    }
}
