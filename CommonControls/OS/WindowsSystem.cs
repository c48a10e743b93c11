namespace CommonControls.OS
{
    /// <summary>
    /// The operating system that screen masking works on; the toolbar hands it over when it
    /// creates the mask.
    /// </summary>
    public class WindowsSystem
    {
    }
}
