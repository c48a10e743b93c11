namespace CommonControls
{
    /// <summary>
    /// Tells whether the language pack of a locale is installed.
    /// </summary>
    public interface ILanguagePackDetector
    {
        bool IsLanguagePackInstalled(string locale);
    }
}
