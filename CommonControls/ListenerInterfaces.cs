namespace CommonControls
{
    // The toolbar's controller (RW8.AppBarListener) takes these roles towards the shared
    // components; nothing calls through them yet, so they carry no members.

    /// <summary>
    /// Listens to the spelling tools.
    /// </summary>
    public interface ISpellingListener
    {
    }

    /// <summary>
    /// Edits the styles of shared resources.
    /// </summary>
    public interface IResourceStyleEditor
    {
    }

    /// <summary>
    /// Controls the PDF reader.
    /// </summary>
    public interface IPDFReaderController
    {
    }
}
