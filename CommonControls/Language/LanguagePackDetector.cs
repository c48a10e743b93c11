using System;
using System.IO;

namespace CommonControls
{
    /// <summary>
    /// A language pack is installed when the Locale folder holds a folder named after its locale.
    /// </summary>
    public class LanguagePackDetector : ILanguagePackDetector
    {
        private readonly string localeFolderPath;

        /// <param name="localeFolderPath">The Locale folder; null for the one beside the executable.</param>
        public LanguagePackDetector(string localeFolderPath)
        {
            this.localeFolderPath = localeFolderPath ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Locale");
        }

        public bool IsLanguagePackInstalled(string locale)
        {
            return !string.IsNullOrEmpty(locale) && Directory.Exists(Path.Combine(localeFolderPath, locale));
        }
    }
}
