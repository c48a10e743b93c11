using System;
using System.ComponentModel;

namespace CommonControls
{
    /// <summary>
    /// Events that pass between the settings pages and the toolbar's controller.
    /// </summary>
    public static class GlobalEvents
    {
        /// <summary>
        /// Raised when the user picks another interface language.
        /// </summary>
        public static event Action<PropertyChangedEventArgs> LanguageSettingsChaged;

        public static void OnLanguageSettingsChaged(PropertyChangedEventArgs e)
        {
            LanguageSettingsChaged?.Invoke(e);
        }
    }
}
