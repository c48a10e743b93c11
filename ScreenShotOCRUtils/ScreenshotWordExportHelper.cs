using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ScreenShotOCRUtils
{
    /// <summary>
    /// Helper to deliver the RTF produced by the screenshot OCR to Word.
    ///
    ///   1. Append: when Word is running, the Word document window ("OpusApp"
    ///      with its "_WwG" child) is located and AccessibleObjectFromWindow
    ///      (OBJID_NATIVEOM, IID_IDispatch) gives a Word.Window whose
    ///      .Application is the live Word instance. The RTF is opened hidden,
    ///      copied and pasted at the end of the active document.
    ///
    ///   2. Create new: when Word is not running and no append is wanted, a new
    ///      Word instance is created through COM and the RTF is opened in it.
    ///
    ///   3. Anything else, or a failure of the above, hands the file to the shell.
    /// </summary>
    public static class ScreenshotWordExportHelper
    {
        // --- Win32 / Oleacc interop used to locate the Word document window ---
        private delegate bool EnumChildCallback(int hwnd, ref int lParam);

        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern uint SetForegroundWindow(uint hWnd);
        [DllImport("Oleacc.dll", EntryPoint = "AccessibleObjectFromWindow")]
        private static extern int AccessibleObjectFromWindow(int hwnd, uint dwObjectID, byte[] riid, ref Word.Window ptr);
        [DllImport("User32.dll", EntryPoint = "EnumChildWindows")]
        private static extern bool EnumChildWindows(int hWndParent, EnumChildCallback lpEnumFunc, ref int lParam);
        [DllImport("User32.dll", EntryPoint = "GetClassName")]
        private static extern int GetClassName(int hWnd, System.Text.StringBuilder lpClassName, int nMaxCount);
        private static bool EnumChildProc(int hwndChild, ref int lParam)
        {
            var buf = new System.Text.StringBuilder(128);
            GetClassName(hwndChild, buf, 128);
            if (buf.ToString() == "_WwG")
            {
                lParam = hwndChild;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true once the file is with Word or the shell. errorMessage is null on every true
        /// return, because LaunchFile resets it. On false it holds the missing path or an exception
        /// message.
        /// </summary>
        public static bool DeliverToWord(string rtfPath, bool appendToWordDocument, out string errorMessage)
        {
            errorMessage = null;
            if (string.IsNullOrWhiteSpace(rtfPath) || !File.Exists(rtfPath))
            {
                errorMessage = "Screenshot export file was not found: " + rtfPath;
                return false;
            }

            try
            {
                bool wordRunning = IsWordRunning();

                // The branch is chosen once. Appending with Word running reuses it, and no append
                // without Word creates an instance. The two mixed cases go straight to the shell.
                if (appendToWordDocument && wordRunning)
                {
                    if (TryAppendToExistingWordDocument(rtfPath))
                    {
                        return true;
                    }
                    Trace.WriteLine("ScreenshotWordExportHelper: append failed; falling back to shell open.");
                    return LaunchFile(rtfPath, out errorMessage);
                }

                // CreateNew: no append wanted and no Word instance to reuse.
                if (!appendToWordDocument && !wordRunning)
                {
                    if (TryOpenInNewWordDocument(rtfPath))
                    {
                        return true;
                    }
                    Trace.WriteLine("ScreenshotWordExportHelper: Word COM open failed; falling back to shell open.");
                    return LaunchFile(rtfPath, out errorMessage);
                }

                // append && !wordRunning, or !append && wordRunning:
                // hand the file to the shell.
                return LaunchFile(rtfPath, out errorMessage);
            }
            catch (Exception ex)
            {
                // Any escaped exception still gets one shell launch. Its result overwrites the
                // message taken from ex.
                Trace.WriteLine("ScreenshotWordExportHelper.DeliverToWord: " + ex);
                errorMessage = ex.Message;
                // Final safety net: shell launch.
                try { return LaunchFile(rtfPath, out errorMessage); }
                catch (Exception ex2) { errorMessage = ex2.Message; return false; }
            }
        }

        // --- Is Word running ------------------------

        private static bool IsWordRunning()
        {
            // HasExited can throw for processes this user may not query, and a process can exit
            // mid-scan. Each such process is skipped so the search continues.
            foreach (Process p in Process.GetProcesses())
            {
                try
                {
                    if (string.Equals(p.ProcessName, "WINWORD", StringComparison.OrdinalIgnoreCase)
                        && !p.HasExited)
                    {
                        return true;
                    }
                }
                catch { }
            }
            return false;
        }

        // --- CreateNew: Word.Application + Documents.Open -------------------

        private static bool TryOpenInNewWordDocument(string rtfPath)
        {
            // Documents.Open takes every argument by ref as object, so the values are boxed into
            // locals.
            object missing = Type.Missing;
            object falseBox = false;
            object trueBox = true;
            object fileName = rtfPath;

            // Word is CREATED here (CreateInstance), not merely attached (GetActiveObject).
            Word.Application word = null;
            try
            {
                // Create a new application
                word = (Word.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));

                // The third positional argument is ReadOnly (false) and the twelfth is Visible
                // (true).
                Word.Document doc = word.Documents.Open(
                    ref fileName,
                    ref missing, ref falseBox, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref trueBox);

                // Margins are in points. 72 points is one inch on each side.
                doc.PageSetup.TopMargin = 72f;
                doc.PageSetup.BottomMargin = 72f;
                doc.PageSetup.LeftMargin = 72f;
                doc.PageSetup.RightMargin = 72f;

                // Word is shown only after the open and page setup succeed.
                word.Visible = true;
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("ScreenshotWordExportHelper.TryOpenInNewWordDocument: " + ex);
                // Defensive: if Word was started but the doc open then failed,
                // quit our instance so we don't leak an orphan.
                try
                {
                    if (word != null)
                    {
                        // Quit is reached through _Application because Application exposes both a
                        // Quit method and a Quit event. The arguments mean don't save, original
                        // format, no routing.
                        object saveChanges = Word.WdSaveOptions.wdDoNotSaveChanges;
                        object originalFormat = Word.WdOriginalFormat.wdWordDocument;
                        object routeDocument = false;
                        ((Word._Application)word).Quit(ref saveChanges, ref originalFormat, ref routeDocument);
                    }
                }
                catch { }
                return false;
            }
            finally
            {
                // This only drops the managed reference. On success the new Word instance stays
                // running and visible.
                word = null;
            }
        }

        // --- AppendToExistingWordDocument: locate the Word window, then copy
        // the RTF content and paste it at the end of the active document. ----------

        private static bool TryAppendToExistingWordDocument(string rtfPath)
        {
            Word.Document source = null;
            Word.Document target = null;

            object missing = Type.Missing;
            object readOnlyBox = false;
            object falseBox = false;
            object fileName = rtfPath;

            try
            {

                // The window lookup below does not use p. Every pass targets the same first
                // "OpusApp" window, and the first pass that reaches the paste returns.
                foreach (Process p in Process.GetProcesses())
                {
                    if (!string.Equals(p.ProcessName, "WINWORD", StringComparison.OrdinalIgnoreCase))
                        continue;

                    // Word windows are found by CLASS (not title): "OpusApp".
                    IntPtr hWndParent = FindWindow("OpusApp", null);
                    // A zero handle means no Word window was found. It is narrowed to uint to fit
                    // the SetForegroundWindow and EnumChildWindows signatures above.
                    uint hwnd = (uint)(int)hWndParent;
                    SetForegroundWindow(hwnd);

                    Application.DoEvents();

                    if (hwnd == 0)
                    {
                        continue;
                    }
                    
                    // Find the document pane ("_WwG") inside the top-level window.

                    int hwndChild = 0;
                    // EnumChildProc stops at the first "_WwG" child and writes its handle into
                    // hwndChild. Zero means none was found.
                    EnumChildCallback cb = new EnumChildCallback(EnumChildProc);
                    EnumChildWindows((int)hwnd, cb, ref hwndChild);

                    if (hwndChild == 0)
                    {
                        continue;
                    }

                    // Request the native object model (OBJID_NATIVEOM) through IID_IDispatch.
                    Guid ipguid = new Guid("{00020400-0000-0000-C000-000000000046}");
                    Word.Window wordWindow = null;
                    int hRes = AccessibleObjectFromWindow(hwndChild,
                                                              0xFFFFFFF0, 
                                                            ipguid.ToByteArray(), 
                                                            ref wordWindow);
                    // A negative HRESULT or a null window means this pane exposed no Word object
                    // model.
                    if (hRes < 0 || wordWindow == null)
                    {
                        continue;
                    }
                    Word.Application oWord = wordWindow.Application;

                    // The target is taken before the RTF is opened, so it is the user's document
                    // and not the source.
                    target = oWord.ActiveDocument;
                    // Open the rtf hidden, as source.
                    source = oWord.Documents.Open(
                        ref fileName,
                        ref missing, ref readOnlyBox, 
                        ref missing, ref missing, ref missing,
                        ref missing, ref missing, ref missing, ref missing, ref missing,
                        ref falseBox);

                    // This goes through the system clipboard and replaces whatever the user had
                    // copied.
                    source.Content.Copy();           // the entire document

                    target.Activate();
                    target.Application.Selection.End = target.Content.End;

                    object collapseEnd = Word.WdCollapseDirection.wdCollapseEnd;
                    oWord.Selection.Collapse(ref collapseEnd);

                    object vbLineBreak = Word.WdBreakType.wdLineBreak;
                    // A line break and a newline go in before the paste, so the OCR text starts
                    // below the existing content.
                    oWord.Selection.InsertBreak(ref vbLineBreak);
                    oWord.Selection.Text = "\n";
                    oWord.Selection.Collapse(ref collapseEnd);
                    oWord.Selection.Paste();

                    // Close the source document.
                    ((Word._Document)source).Close(ref missing, ref missing, ref missing);
                    source = null;

                    // Bring the Word window back to the foreground.
                    SetForegroundWindow((uint) (int) FindWindow("OPUSAPP", null));
                    
                    // Keep the target window maximised if it was, otherwise restore it to normal.
                    if (target.ActiveWindow.WindowState == Word.WdWindowState.wdWindowStateMaximize)
                    {
                        target.ActiveWindow.WindowState  =  Word.WdWindowState.wdWindowStateMaximize;
                    }
                    else
                    {
                        target.ActiveWindow.WindowState = Word.WdWindowState.wdWindowStateNormal;
                    }

                    // Delete the intermediate rtf file used for the medium of transfer.
                    try { if (File.Exists(rtfPath)) File.Delete(rtfPath); }  catch { }

                    return true;
                }

                // No usable Word window found.
                return false;
            }
            catch (Exception ex)
            {
                // Any COM failure here, such as Word having no ActiveDocument, returns false so
                // the caller falls back to the shell.
                Trace.WriteLine("ScreenshotWordExportHelper.TryAppendToExistingWordDocument: " + ex);
                // Close the hidden source document so it does not stay open in Word and hold the file.
                try { if (source != null) ((Word._Document)source).Close(ref missing, ref missing, ref missing); } catch { }
                return false;
            }
            finally
            {
                source = null;
                target = null;
            }
        }

        // --- Shell open: AppLauncher.exe or Process.Start with UseShellExecute. ---------------

        private static bool LaunchFile(string filePath, out string errorMessage)
        {
            errorMessage = null;
            try
            {
                // When TS_ORIGIN is set, the file is opened through the
                // AppLauncher.exe in the same folder.
                string launcher = Environment.GetEnvironmentVariable("TS_ORIGIN");
                if (launcher != null)
                {
                    // This keeps the folder part of TS_ORIGIN, e.g. "C:\a\b.exe" gives "C:\a". A
                    // value with no backslash makes Substring throw, which returns false.
                    launcher = launcher.Substring(0, launcher.LastIndexOf("\\"));
                    // The path is quoted so spaces in it stay one argument.
                    Process.Start(launcher + "\\AppLauncher.exe", "\"" + filePath + "\"");
                }
                else
                {
                    // Otherwise the shell opens the file with its associated application.
                    Process.Start(new ProcessStartInfo { FileName = filePath, UseShellExecute = true });
                }
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                Trace.WriteLine("ScreenshotWordExportHelper.LaunchFile: " + ex);
                return false;
            }
        }
    }
}
