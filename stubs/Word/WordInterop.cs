// Stand-in for Word's COM interop types (namespace Word), which no package registry serves.
// Only the members ScreenShotOCRUtils.ScreenshotWordExportHelper calls. Word itself is a host
// program: nothing here implements it, and without COM creating Word by its CLSID fails.
namespace Word
{
    public interface _Application
    {
        Documents Documents { get; }
        Document ActiveDocument { get; }
        Selection Selection { get; }
        bool Visible { get; set; }
        void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    /// <summary>
    /// A plain interface: Word's interop adds CoClass, which lets new Application() compile.
    /// </summary>
    public interface Application : _Application
    {
    }

    public interface Documents
    {
        Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly,
            ref object AddToRecentFiles, ref object PasswordDocument, ref object PasswordTemplate,
            ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate,
            ref object Format, ref object Encoding, ref object Visible);
    }

    public interface _Document
    {
        Application Application { get; }
        Range Content { get; }
        PageSetup PageSetup { get; }
        Window ActiveWindow { get; }
        void Activate();
        void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public interface Document : _Document
    {
    }

    public interface Window
    {
        Application Application { get; }
        WdWindowState WindowState { get; set; }
    }

    public interface Range
    {
        int End { get; }
        void Copy();
    }

    public interface Selection
    {
        int End { get; set; }
        string Text { get; set; }
        void Collapse(ref object Direction);
        void InsertBreak(ref object Type);
        void Paste();
    }

    public interface PageSetup
    {
        float TopMargin { get; set; }
        float BottomMargin { get; set; }
        float LeftMargin { get; set; }
        float RightMargin { get; set; }
    }

    public enum WdSaveOptions { wdDoNotSaveChanges }

    public enum WdOriginalFormat { wdWordDocument }

    public enum WdCollapseDirection { wdCollapseEnd }

    /// <summary>
    /// wdLineBreak is 0 here but 6 in Word's interop.
    /// </summary>
    public enum WdBreakType { wdLineBreak }

    public enum WdWindowState { wdWindowStateNormal, wdWindowStateMaximize }
}
