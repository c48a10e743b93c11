/*
 * Plays feature video tours, finds the browser install folder and offers its highlighter
 * extension, finishes screenshot-reader sessions, moves desktop windows out from under the docked
 * app bar, runs Fact Finder searches and places drop-down button menus. A video tour either
 * launches the MP4 directly, is wrapped in a generated HTML5 page in the temp folder, or is opened
 * as a web address built from the licence version and the installed locale folder. Fact Finder
 * lookups take the text supplied by the caller or the current selection from the highlighting
 * engine held in _hClass. DoFactFind assigns _hClass before it can delegate to ExecuteFactFind,
 * which only reads it. The handlers share fields such as _settings, _toolbar, _appbar and
 * _SpeechHookListener, and most catch exceptions and write them to Trace instead of rethrowing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Mind_Mapping.Property_Controller;
using Mind_Mapping.Property_Interfaces;
using Scanning.Ocr.Abstractions;
using Jalnetro.ReadAndWrite.Licensing;
using Jalnetro_Presentation_Services.Common_Dialogs;
using Jalnetro_Technical_Services.General;
using HighlightingEngine = Highlighter.FunctionBank;

namespace RW8
{
    public partial class AppBarListener : IAppBarListener, System.IDisposable, ScanningPresentation.IScanningListener,
        Dictionary_Presentation_Layer.IPictureDictionaryListener, PredictionPresentation.IPredictionListener,
        CommonControls.ISpellingListener, CommonControls.IResourceStyleEditor, CommonControls.IPDFReaderController, TalkAndType.ISpeechListener, PredictionInterface.IPredictionProcessCommunicator
    {
        /// <summary>
        /// Plays the video tour locally.
        /// </summary>
        /// <param name="videoName">The video name.</param>
        /// <param name="_filePath">The _file path.</param>
        private void PlayVideoTourLocally(string videoName, string _filePath)
        {
            // Declared outside the try so that the catch block can still close the writer if
            // building the HTML page fails part-way.
            StreamWriter sw = null;
            try
            {
                string videoPath;
                string _tempPath = System.IO.Path.GetTempPath();
                string _mp4FullFilePath = string.Empty;
                // True means the MP4 is launched directly; false means it is wrapped in a
                // generated HTML5 video page that is opened instead.
                bool _windowsBrowserInstalled = false;
                
                // Check to see if the OS is Windows 7 or Server2008 then 
                // 3 is defined for Windows 7 and 7 is defined for Server2008.
                if (_licence.GetOSVersion() == Licence.OSVersion.WIN7 || _licence.GetOSVersion() == Licence.OSVersion.WIN2008 )
                {
                    _windowsBrowserInstalled = true;
                }
                else if (FileUtilities.GetSystemDefaultBrowser().IndexOf("iexplore.exe") != -1)
                {
                    // A plain substring search on the default browser's path, so a match anywhere
                    // in the returned string counts.
                    _windowsBrowserInstalled = true;
                }

                // The tours folder is appended with no separator added, so any separator between
                // the two parts must already be in one of them.
                videoPath = _filePath + _sVideoToursPath;

                if (_windowsBrowserInstalled)
                {
                    // Paths that start with two backslashes are network (UNC) paths and get a
                    // separator before the file name, e.g. \\host\share\Videos plus Spelling.mp4
                    // gives \\host\share\Videos\Spelling.mp4. Local paths are joined directly. A
                    // videoPath shorter than two characters makes Substring throw, and the catch
                    // block logs it.
                    if (videoPath.Substring(0, 2) == @"\\")
                    {
                     _mp4FullFilePath = videoPath + @"\" + videoName;
                    }
                    else
                    {
                     _mp4FullFilePath = videoPath + videoName;
                    }

                    System.Diagnostics.Trace.WriteLine("PlayVideoTourLocally" + _mp4FullFilePath);

                    // The MP4 goes to the shell unchanged, so it opens with whatever program is
                    // associated with its type.
                    FileUtilities.LaunchFile(_mp4FullFilePath);
                }
                else
                {
                    // The StreamWriter(string) constructor creates the page or overwrites an
                    // earlier one with the same name. GetTempPath already ends in a separator, so
                    // the leading backslash produces a doubled separator, which Windows path
                    // parsing accepts.
                    sw = new StreamWriter(_tempPath + @"\ReadAndWriteVideoTours.html");

                    System.Diagnostics.Trace.WriteLine("videoPath: " + videoPath);

                    sw.WriteLine("<!DOCTYPE html>");
                    sw.WriteLine("<!-- saved from url=(0024)http://www.host.example/ -->");
                    sw.WriteLine("<html>");
                    sw.WriteLine("<head>");
                    sw.WriteLine("<style>");

                    sw.WriteLine("video#bgvid {");
                    sw.WriteLine("width: 800px; height: 450px;");
                    sw.WriteLine("}");

                    sw.WriteLine("h3   {color:blue}");

                    sw.WriteLine("</style>");
                    sw.WriteLine("</head>");

                    sw.WriteLine("<body>");
                    // autoplay starts playback when the page loads, and the bgvid id ties this
                    // element to the 800 by 450 size rule in the style block above.
                    sw.WriteLine("<video autoplay controls id=\"bgvid\">");
                    
                    if (videoPath.Substring(0, 2) == @"\\")
                    {

                        // For a network source the MP4 is copied into the temp folder next to the
                        // HTML page, so the page can refer to it by bare file name. An existing
                        // copy with the same name is reused and is not refreshed.
                        if (!File.Exists(_tempPath + videoName))
                        {
                            File.Copy(videoPath + @"\" + videoName, _tempPath + videoName);
                        }

                        // A bare file name resolves against the page's own folder, which is the
                        // temp folder the MP4 was just copied into.
                        sw.WriteLine("<source src=\"" + videoName +
                            "\" type=\"video/mp4\">");

                        // Markup inside the video element is shown only by browsers that cannot
                        // play HTML5 video, so this heading is the fallback text.
                        sw.WriteLine("<h3>");
                        sw.WriteLine("Your browser does not support the HTML5 Video.");
                        sw.WriteLine("<br/>");
                        sw.WriteLine("<br/>");
                        sw.WriteLine("Please save the MP4 locally and play the MP4 in a supporting media player.");
                        sw.WriteLine("<br/>");
                        sw.WriteLine("<br/>");
                        sw.WriteLine("<a href=\"http://shell.windows.com/fileassoc/0409/xml/redir.asp?EXT=mp4\" target=\"_blank\">Media player options</a>");
                        sw.WriteLine("</h3>");
                    }
                    else
                    {
                        // For a local source the page points straight at the file on disk through
                        // its full path, and no copy is made.
                        sw.WriteLine("<source src=\"" + videoPath + videoName +
                        "\" type=\"video/mp4\">");

                        sw.WriteLine("<h3>");
                        sw.WriteLine("Your browser does not support the HTML5 Video.");
                        sw.WriteLine("<br/>");
                        sw.WriteLine("<br/>");
                        sw.WriteLine("Please save the MP4 locally and play the MP4 in a supporting media player.");
                        sw.WriteLine("<br/>");
                        sw.WriteLine("<br/>");
                        sw.WriteLine("<a href=\"http://shell.windows.com/fileassoc/0409/xml/redir.asp?EXT=mp4\" target=\"_blank\">Media player options</a>");
                        sw.WriteLine("</h3>");
                    }

                    sw.WriteLine("</video>");
                    sw.WriteLine("</body>");
                    sw.WriteLine("</html>");
                    // The page is closed, and so flushed to disk, before the browser is asked to
                    // open it.
                    sw.Close();

                    // This names the same file written above, without the doubled separator.
                    FileUtilities.LaunchHTMLPage(_tempPath + "ReadAndWriteVideoTours.html", false);
                }
            }
            catch (Exception oEx)
            {
                // The null-conditional close releases the file handle if the writer had been
                // opened. If the failure came before the writer was created, sw is still null and
                // nothing is closed.
                sw?.Close();
                System.Diagnostics.Trace.WriteLine("Error in method: " + oEx.ToString());
            }
            
        }

        /// <summary>
        /// Plays the video tour from web.
        /// </summary>
        /// <param name="videoName">The video name.</param>
        private void PlayVideoTourFromWeb(string videoName)
        {
            //Remove ".mp4" from the file name            
            string _fileName = videoName.Replace(".mp4", "");

            // The address stays empty for any name not listed in the switch, and then the method
            // launches nothing.
            string _url = string.Empty;
            // The first folder under the Locale directory becomes a path segment of the address,
            // with UK as the fallback.
            string _locale = GetLocale();

            // Element 1 supplies the version that follows the V in every address built below.
            string[] _serialAndVersion = Jalnetro.ReadAndWrite.Licensing.Activation.GetInstance().GetSerialAndVersionFromLicence();
            if (_serialAndVersion[0] == "000000000000000000")
            {
                StringBuilder sSerialNumber;
                sSerialNumber = new StringBuilder(255);
                // Reads the SerialNumber value of the REGISTER section from the register INI file
                // into a buffer of up to 255 characters, with an empty string as the default when
                // the value is absent.
                GetPrivateProfileString("REGISTER", "SerialNumber", "", sSerialNumber, 255, Licence.RegisterIniPath);
                string sRegisterSerial = sSerialNumber.ToString().Trim();
                // The version segment is overridden only when the INI serial equals one of these
                // four listed values; any other value leaves the licence version in place.
                if (sRegisterSerial == "SERIAL_NUMBER_1" || sRegisterSerial == "SERIAL_NUMBER_2" || sRegisterSerial == "SERIAL_NUMBER_3" || sRegisterSerial == "SERIAL_NUMBER_4")
                {
                    _serialAndVersion[1] = "11.5";
                }
            }

            // Matching ignores case because the name is lowered first, e.g. Word Prediction.mp4
            // becomes word prediction and selects the word_prediction video. The earlier .mp4
            // removal is case-sensitive, so a name ending in .MP4 keeps that suffix and matches no
            // case.
            switch (_fileName.ToLower())
            {
                case "spelling":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=spell_checker", _serialAndVersion[1], _locale);
                    break;
                case "word prediction":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=word_prediction", _serialAndVersion[1], _locale);
                    break;
                case "dictionary":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=dictionary", _serialAndVersion[1], _locale);
                    break;
                case "picture dictionary":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=picture_dictionary", _serialAndVersion[1], _locale);
                    break;
                case "word wizard":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=word_wizard", _serialAndVersion[1], _locale);
                    break;
                case "daisy reader":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=daisy_reader", _serialAndVersion[1], _locale);
                    break;
                case "fact mapper":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=fact_mapper", _serialAndVersion[1], _locale);
                    break;
                case "verb checker":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=verb_checker", _serialAndVersion[1], _locale);
                    break;
                // Some keys differ from the displayed name: this one maps to pdf_aloud.
                case "pdfaloud":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=pdf_aloud", _serialAndVersion[1], _locale);
                    break;
                // Pronunciation maps to the pronunciation_tutor video key.
                case "pronunciation":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=pronunciation_tutor", _serialAndVersion[1], _locale);
                    break;
                case "speech input":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=speech_input", _serialAndVersion[1], _locale);
                    break;
                // Homophones map to the sounds_like key rather than to a key with the same name.
                case "homophones":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=sounds_like", _serialAndVersion[1], _locale);
                    break;
                case "calculators":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=calculator", _serialAndVersion[1], _locale);
                    break;
                // Matching is exact, so "speech" selects only text_to_speech, while "speech maker"
                // and "speech input" have their own cases.
                case "speech":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=text_to_speech", _serialAndVersion[1], _locale);
                    break;
                case "speech maker":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=speech_maker", _serialAndVersion[1], _locale);
                    break;
                case "scanning":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=scanning", _serialAndVersion[1], _locale);
                    break;
                case "fact finder":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=fact_finder", _serialAndVersion[1], _locale);
                    break;
                case "fact folder":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=fact_folder", _serialAndVersion[1], _locale);
                    break;
                // Toolbar maps to the using_the_toolbar key.
                case "toolbar":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=using_the_toolbar", _serialAndVersion[1], _locale);
                    break;
                case "screenshot reader":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=screenshot_reader", _serialAndVersion[1], _locale);
                    break;
                case "study skills":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=study_skills", _serialAndVersion[1], _locale);
                    break;
                case "screen masking":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=screen_masking", _serialAndVersion[1], _locale);
                    break;
                case "translator":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=translator", _serialAndVersion[1], _locale);
                    break;
                case "word cloud":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=word_cloud", _serialAndVersion[1], _locale);
                    break;
                case "voice note":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=voice_note", _serialAndVersion[1], _locale);
                    break;
                case "vocabulary":
                    _url = string.Format(@"http://videos.host.example/ReadAndWrite/V{0}/VideoTours/{1}/default.asp?video=vocabulary", _serialAndVersion[1], _locale);
                    break;
            }
            if (!string.IsNullOrEmpty(_url))
            {
                Process.Start(_url);
            }
        }
        /// <summary>
        /// Gets the fire fox path.
        /// </summary>
        /// <returns></returns>
        private string GetFireFoxPath()
        {
            // An empty result means nothing has been found yet; each later registry view is
            // searched only while this is still empty.
            string installPath = string.Empty;
            object value = null;

            // Lookup order is the machine hive, then the user hive, then the Wow6432Node view in
            // the machine hive and finally in the user hive. The first non-empty Install Directory
            // found wins.
            RegistryKey key = Registry.LocalMachine;
            if (key != null)
            {
                // CurrentVersion names the per-version subkey, so a CurrentVersion of V leads to
                // reading Install Directory from the Mozilla Firefox\V\Main subkey.
                key = key.OpenSubKey("SOFTWARE\\Mozilla\\Mozilla Firefox");
                if (key != null)
                {
                    value = key.GetValue("CurrentVersion");

                    key.Close();
                }

                if (value != null)
                {
                    key = Registry.LocalMachine;
                    key = key.OpenSubKey("SOFTWARE\\Mozilla\\Mozilla Firefox\\" + value + "\\Main");

                    // The null-conditional calls handle a version subkey that does not exist.
                    // Convert.ToString turns a null value into an empty string, so a missing value
                    // lets the search carry on to the next view.
                    value = key?.GetValue("Install Directory");

                    key?.Close();

                    installPath = Convert.ToString(value);
                }
            }

            // Reached only when the machine hive gave no folder; value is reset so a version read
            // from the failed lookup is not reused.
            if (installPath == string.Empty)
            {
                installPath = string.Empty;
                value = null;

                key = Registry.CurrentUser;
                if (key != null)
                {
                    key = key.OpenSubKey("SOFTWARE\\Mozilla\\Mozilla Firefox");
                    if (key != null)
                    {
                        value = key.GetValue("CurrentVersion");

                        key.Close();
                    }

                    if (value != null)
                    {
                        key = Registry.CurrentUser;
                        key = key.OpenSubKey("SOFTWARE\\Mozilla\\Mozilla Firefox\\" + value + "\\Main");

                        value = key?.GetValue("Install Directory");

                        key?.Close();

                        installPath = Convert.ToString(value);
                    }
                }
            }

            // The Wow6432Node branch holds the registry view used by 32-bit programs on 64-bit
            // Windows.
            if (installPath == string.Empty)
            {
                key = Registry.LocalMachine;
                key = key.OpenSubKey("SOFTWARE\\Wow6432Node\\Mozilla\\Mozilla Firefox");
                if (key != null)
                {
                    value = key.GetValue("CurrentVersion");

                    key.Close();
                }

                if (value != null)
                {
                    key = Registry.LocalMachine;
                    key = key.OpenSubKey("SOFTWARE\\Wow6432Node\\Mozilla\\Mozilla Firefox\\" + value + "\\Main");

                    value = key?.GetValue("Install Directory");

                    key?.Close();

                    installPath = Convert.ToString(value);
                }
            }

            if (installPath == string.Empty)
            {

                key = Registry.CurrentUser;
                key = key.OpenSubKey("SOFTWARE\\Wow6432Node\\Mozilla\\Mozilla Firefox");
                if (key != null)
                {
                    value = key.GetValue("CurrentVersion");

                    key.Close();
                }

                if (value != null)
                {
                    key = Registry.CurrentUser;
                    key = key.OpenSubKey("SOFTWARE\\Wow6432Node\\Mozilla\\Mozilla Firefox\\" + value + "\\Main");

                    value = key?.GetValue("Install Directory");

                    key?.Close();

                    installPath = Convert.ToString(value);
                }
            }

            // Falls back to the standard install location when no registry view gave a folder;
            // otherwise the executable name is appended, e.g. C:\Apps\Browser becomes
            // C:\Apps\Browser\firefox.exe. Neither result is checked for existence before being
            // returned.
            if (installPath == string.Empty)
            {
                installPath = @"c:\program files\mozilla firefox\firefox.exe";
            }
            else
            {
                installPath += @"\firefox.exe";
            }
            return installPath;
        }
        /// <summary>
        /// Adds the firefox extension.
        /// </summary>
        /// <returns></returns>
        private bool AddFirefoxExtension()
        {
            // Returns true only when the user answers Yes and the browser launch does not throw.
            // There is no try block, so exceptions from starting the process or reading the file
            // time reach the caller.
            bool _added = false;
            MessageBoxYesNo mb = new MessageBoxYesNo();
            mb.WindowTitle = ApplicationSettings.Instance.ApplicationTitle;
            mb.MessageText = CommonControls.Resources.Instance.GetLocalizedValue("FirefoxInstallMessage");

            DialogResult res;
            res = mb.ShowDialog();

            // Any other dialog result leaves the method returning false without launching anything
            // or writing the INI file.
            if (res == DialogResult.Yes)
            {
                MessageBoxDialog mbd = new MessageBoxDialog();
                mbd.WindowTitle = ApplicationSettings.Instance.ApplicationTitle;
                mbd.MessageText = CommonControls.Resources.Instance.GetLocalizedValue("FirefoxRestartMessage");

                // The restart notice is modal, so the browser is launched only after the user
                // dismisses it.
                mbd.ShowDialog();

                Process oProc = new Process();
                string _path = GetFireFoxPath();
                oProc.StartInfo.FileName = _path;

                // The extension path is wrapped in quotes so that a folder name containing spaces
                // stays a single argument.
                oProc.StartInfo.Arguments = "\"" + Licence.ApplicationPath + "\\FireFoxHighlighter.xpi\"";
                oProc.Start();

                // The extension file's last write time in UTC is stored as text under section
                // Install, key XPIFileDate, in FFInstall.ini in the user path. This happens right
                // after the process starts, without waiting for the install to finish.
                string _dateModified = System.IO.File.GetLastWriteTimeUtc(Licence.ApplicationPath + "\\FireFoxHighlighter.xpi").ToString();
                WritePrivateProfileString("Install", "XPIFileDate", _dateModified, _settings.CurrentPath.UserPath + "\\FFInstall.ini");
                _added = true;
            }
            return _added;
        }
        /// <summary>
        /// Screens the shot driver_ screen shot closed event.
        /// </summary>
        private void ScreenShotDriver_ScreenShotClosedEvent()
        {

            try
            {
                // Speech still running from the screenshot is stopped when the capture closes; the
                // check compares against the exact text InProgress returned by CurrentSpeech.
                if (this._SpeechHookListener.SpeechManager.CurrentSpeech() == "InProgress")
                {
                    this._SpeechHookListener.StopSpeech();
                }

                // Screen reading is re-enabled only when the user setting allows it; if the
                // setting is off, the current enabled state is left unchanged.
                if (_settings.Speech.ScreenReadingEnabled)
                {
                    _screenReading.Enabled = true;
                }
                // The Screenshot Reader toolbar button is shown released once the session is over.
                this._toolbar.ChangeButtonToggleState(false, "ScreenshotReader_", true);
                // The engine resolved from the app bar language is passed to the session-closed
                // trace entry.
                ScreenshotEngineTrace.LogSessionClosed(ScreenshotEngineSelector.Resolve(this._settings.AppBar.Language));
                return;
            }
            catch (Exception oExcep)
            {
                System.Diagnostics.Trace.WriteLine("Error in method: " + oExcep.ToString());
            }
            
        }

        /// <summary>
        /// Gets the locale.
        /// </summary>
        /// <returns></returns>
        private string GetLocale()
        {
            // UK is the result whenever the Locale folder is missing or unreadable, or has no
            // subfolders, because indexing an empty array throws and lands in the catch.
            string _locale = "UK";
            try
            {
                //Get the source path (startup path)
                string strPathName = System.Windows.Forms.Application.StartupPath + @"\Locale";
                // Only the first subfolder in the order the file system returns is used, so extra
                // locale folders are ignored.
                string[] strContents = System.IO.Directory.GetDirectories(strPathName);

                // Strips the parent path and one separator: with Locale path C:\App\Locale (13
                // characters) and first entry C:\App\Locale\US, removing 13 + 1 = 14 characters
                // leaves US.
                _locale = strContents[0].Remove(0, strPathName.Length + System.IO.Path.DirectorySeparatorChar.ToString().Length);
            }
            catch (Exception oExcep)
            {
                System.Diagnostics.Trace.WriteLine("Error in method: " + oExcep.ToString());
                _locale = "UK";
            }

            return _locale;
        }
        /// <summary>
        /// Handles the Closing event of the frmScreenshotOptions control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void frmScreenshotOptions_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Clearing the open flag is all this handler does; the close itself is not
                // cancelled.
                this._screenshotOptionsOpen = false;
            }
            catch (Exception oExcep)
            {
                System.Diagnostics.Trace.WriteLine("Error in method: " + oExcep.ToString());
            }

        }
        /// <summary>
        /// Sets the state of the screen shot button toggle.
        /// </summary>
        /// <param name="blnToggle">if set to <c>true</c> [BLN toggle].</param>
        public void SetScreenShotButtonToggleState(bool blnToggle)
        {
            try
            {
                // The button is switched on only when it is not already on, so a repeated true
                // does not call ChangeButtonToggleState again, while false always forces it off.
                // Off with true gives on, on with true does nothing, and either state with false
                // gives off.
                if (this._toolbar.GetButtonToggleState("ScreenshotReader_") != true && blnToggle != false)
                {
                    this._toolbar.ChangeButtonToggleState(true, "ScreenshotReader_", true);
                }
                else if (blnToggle == false)
                {
                    this._toolbar.ChangeButtonToggleState(false, "ScreenshotReader_", true);
                }
            }
            catch (Exception oExcep)
            {
                System.Diagnostics.Trace.WriteLine("Error in method: " + oExcep.ToString());
            }
        }
        /// <summary>
        /// Screens the shot driver_ text obtained event.
        /// </summary>
        /// <param name="RecognisedWords">The recognised words.</param>
        private void ScreenShotDriver_TextObtainedEvent(ArrayList RecognisedWords)
        {
            try
            {
                // The field refers to the same list object as the argument, so entries are
                // rewritten in place and the caller's list sees the changes.
                ScreenShotCurrentWords = RecognisedWords;
                bool blnWord = false;
                string strWord = "";

                // Each entry is rebuilt one character at a time. Letters and digits are kept and
                // mark the entry as a word, each whitespace character becomes a space, the Unicode
                // line separator becomes a space plus newline, and punctuation is kept. Anything
                // else, such as symbols, is dropped.
                for (int i = 0; i < ScreenShotCurrentWords.Count; i++)
                {
                    blnWord = false;
                    strWord = "";

                    foreach (char c in ScreenShotCurrentWords[i].ToString().ToCharArray())
                    {

                        if (char.IsLetterOrDigit(c))
                        {
                            blnWord = true;
                            strWord = strWord + c;
                        }
                        else if (c == '\u2028')
                        {
                            strWord = strWord + " \n";
                        }
                        else if (char.IsWhiteSpace(c))
                        {
                            strWord = strWord + " ";
                        }
                        else if (char.IsPunctuation(c))
                        {
                            strWord = strWord + c;
                        }
                    }

                    // Entries without a single letter or digit are replaced by a marker string,
                    // e.g. "--" or "$" becomes the marker, while "Hi, 42!" is kept as "Hi, 42!".
                    if (blnWord == false)
                    {
                        ScreenShotCurrentWords[i] = "-No Bookmark Please-";
                    }
                    else
                    {
                        ScreenShotCurrentWords[i] = strWord;
                    }
                }

                // The cleaned list, markers included, is handed to the speech listener to be read
                // aloud.
                _SpeechHookListener.SpeakScreenShot(ScreenShotCurrentWords);

                RecognisedWords = null;
            }
            catch (Exception oExcep)
            {
                System.Diagnostics.Trace.WriteLine("Error in method : " +  oExcep.ToString());
            }
        }

        /// <summary>
        /// Adds the clipboard wait callback.
        /// </summary>
        /// <param name="state">The state.</param>
        private void AddClipboardWaitCallback(object state)
        {
            // The null is cast to Category so the compiler picks that overload; the state argument
            // is ignored, as it is in the other state-taking callbacks here.
            PropertyController.Instance.AcquirePropertyFromClipboard((Category)null);
        }

        /// <summary>
        /// Adds the highlights wait callback.
        /// </summary>
        /// <param name="highlights">The highlights.</param>
        private void AddHighlightsWaitCallback(string highlights)
        {
            PropertyController.Instance.AcquirePropertyFromHighlights(highlights);
        }

        /// <summary>
        /// Adds the property wait callback.
        /// </summary>
        /// <param name="state">The state.</param>
        private void AddPropertyWaitCallback(object state)
        {
            PropertyController.Instance.AcquireProperty();
        }

        /// <summary>
        /// Webs the hover wait callback.
        /// </summary>
        /// <param name="state">The state.</param>
        private void WebHoverWaitCallback(object state)
        {
            PropertyController.Instance.WebHover();
        }

        /// <summary>
        /// Shows the windows behind app bar.
        /// </summary>
        private void ShowWindowsBehindAppBar()
        {

            try
            {
                // rect is reused for every window examined; desktopRect supplies the screen's
                // right edge for a right-docked bar.
                RECT rect = new RECT();
                RECT desktopRect = new RECT();
                // Only top, left and right edges are handled, so with the bar at the bottom no
                // window is moved.
                if (_appbar.Edge == Jalnetro.THControls.AppBarEdge.at_Top || _appbar.Edge == Jalnetro.THControls.AppBarEdge.at_Left || _appbar.Edge == Jalnetro.THControls.AppBarEdge.at_Right)
                {

                    IntPtr hwndCrnt = GetDesktopWindow();
                    GetWindowRect(hwndCrnt, ref desktopRect);


                    // In Win32, GetWindow with 5 (GW_CHILD) on the desktop returns the first
                    // top-level window, and 2 (GW_HWNDNEXT) below steps to the next one in z-order
                    // until a zero handle ends the loop.
                    IntPtr hwndChild = GetWindow(hwndCrnt, 5);
                    int count = 0;

                    while (hwndChild != IntPtr.Zero)
                    {
                        // A window is moved only if it is not the app bar itself, is not maximised
                        // (IsZoomed returns zero), is still a valid window and is visible.
                        if (hwndChild != _appbar.Handle)
                        {
                            if (IsZoomed(hwndChild) == 0)
                            {
                                if (IsWindow(hwndChild) != 0)
                                {
                                    if (IsWindowVisible(hwndChild) != 0)
                                    {


                                        if (_appbar.Edge == Jalnetro.THControls.AppBarEdge.at_Top)
                                        {
                                            GetWindowRect(hwndChild, ref rect);
                                            // A window whose top lies above y = 100 is moved down
                                            // so its top is exactly 100, with width and height
                                            // kept, e.g. top 20 with height 500 becomes top 100
                                            // with height 500.
                                            if (rect.Top < 100)
                                            {
                                                MoveWindow(hwndChild, rect.Left, 100, rect.Right - rect.Left, rect.Bottom - rect.Top, true);
                                                count = count + 1;
                                            }
                                        }
                                        else if (_appbar.Edge == Jalnetro.THControls.AppBarEdge.at_Left)
                                        {
                                            GetWindowRect(hwndChild, ref rect);
                                            // A window whose left edge is left of x = 100 is
                                            // shifted so its left edge sits at 150, with its
                                            // vertical position and size kept.
                                            if (rect.Left < 100)
                                            {
                                                MoveWindow(hwndChild, 150, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top, true);
                                                count = count + 1;
                                            }
                                        }
                                        else // at_Right
                                        {
                                            GetWindowRect(hwndChild, ref rect);
                                            // With desktop right 1920 and a 400-wide window at
                                            // left 1600 (right 2000, past 1820), the new left is
                                            // 1920 - (400 + 150) = 1370, so its right edge ends at
                                            // 1770.
                                            if (rect.Right > desktopRect.Right - 100)
                                            {
                                                MoveWindow(hwndChild, desktopRect.Right - ((rect.Right - rect.Left) + 150), rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top, true);
                                                count = count + 1;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The loop steps to the next window whether or not the current one was
                        // moved, so it always reaches the zero handle that ends it.
                        hwndChild = GetWindow(hwndChild, 2);
                    }
                }
            }
            catch (Exception oExcep)
            {
                System.Diagnostics.Trace.WriteLine("Error in method : " +  oExcep.ToString());
            }
        }
        /// <summary>
        /// Does the fact find.
        /// </summary>
        /// <param name="WebSite">The web site.</param>
        private void DoFactFind(string WebSite)
        {
            // Passing an empty text makes the two-argument overload use the current selection
            // instead.
            DoFactFind(WebSite, string.Empty);
        }

        /// <summary>
        /// Does the fact find.
        /// </summary>
        /// <param name="WebSite">The web site.</param>
        /// <param name="text">The text.</param>
        private void DoFactFind(string WebSite, string text)
        {
            // _hClass is assigned before any lookup, so ExecuteFactFind, which reads it without
            // setting it, has an engine when reached from here.
            _hClass = HighlightingEngine.Instance;

            // Admin-defined sites are searched first, matched on exact, case-sensitive MenuText.
            foreach (AdminFactFinderHeading heading in AdminFactFinderSettings.Instance.AdminFactFinderHeadings)
            {
                foreach (AdminFactFinderSite site in heading.AdminFactFinderSites)
                {

                    if (site.MenuText == WebSite)
                    {
                        _settings = ApplicationSettings.Instance;
                        // The chosen site is stored as the default search in the shared settings
                        // before any text is gathered.
                        _settings.FactFinder.DefaultSearch = WebSite;

                            string _selectionText;

                            if (text == string.Empty)
                            {
                                _selectionText = _hClass.GetSelectionText(false);
                            }
                            else
                            {
                                _selectionText = text;
                            }

                            // Tabs and CRLF pairs become spaces so the search text stays on one
                            // line; a lone CR or LF is left as it is.
                            _selectionText = _selectionText.Replace("\t", " ");

                            _selectionText = _selectionText.Replace("\r\n", " ");

                            // The entry form is shown only when neither the caller nor the
                            // selection gave any text, and not at all while another dialog is on
                            // screen.
                            if (_selectionText == string.Empty && text == string.Empty)
                            {
                                if (this.DialogsOnScreen())
                                {
                                    return;
                                }

                                FactFinderTextEntryForm frmTextEntryForm = new FactFinderTextEntryForm();
                                frmTextEntryForm.RunFactFinder += new FactFinderTextEntryForm.RunFactFind(frmTextEntry_RunFactFinder);
                                frmTextEntryForm.Closing += new CancelEventHandler(frmTextEntry_Closing);
                                // For this one site the form's Change button is hidden.
                                if (WebSite == "Google Dictionary")
                                    frmTextEntryForm.btnChange.Visible = false;
                                
                                frmTextEntryForm.Show();
                                Application.DoEvents();
                                frmTextEntryForm.Focus();
                                frmTextEntryForm.txtText.Focus();
                                // DoEvents lets the new form paint and take focus before the
                                // highlighting engine's target window is set to the form's handle.
                                _hClass.SetTargetWindow((uint)frmTextEntryForm.Handle);
                                Application.DoEvents();
                                // Records that the manual entry form is open.
                                this._factFinderManualTextEntryOpen = true;
                                return;
                            }
                            
                            // The template file is read from AdminPath. Every occurrence of the
                            // placeholder token is replaced with the HTML-encoded text, case-sensitively.
                            if (site.Get == false)
                            {
                                // read template
                                StreamReader sr = new StreamReader(_settings.CurrentPath.AdminPath + "\\" + site.TemplateName);
                                string _template = sr.ReadToEnd();
                                sr.Close();

                                _template = _template.Replace("jalnetro", System.Web.HttpUtility.HtmlEncode(_selectionText));

                                // create new temp file with text replacement
                                string _tempPath = System.IO.Path.GetTempPath();
                                // The filled page is saved in the temp folder under the template's
                                // own name, overwriting any earlier copy, and is then started by
                                // file name.
                                StreamWriter sw = new StreamWriter(_tempPath + "\\" + site.TemplateName);
                                sw.Write(_template);
                                sw.Close();

                                // open new file
                                Process _tempProc = new Process();
                                Trace.WriteLine("tempPath  \\  site.TemplateName " + _tempPath + "\\" + site.TemplateName);
                                _tempProc.StartInfo.FileName = _tempPath + "\\" + site.TemplateName;
                                _tempProc.Start();
                            }
                            else
                            {
                                // Replacements run in the order plus, space, quote, and each only
                                // when the site defines a substitute. With PlusChar %2B and
                                // SpaceChar +, "a+b c" becomes "a%2Bb c" and then "a%2Bb+c";
                                // swapping the order would turn the new plus signs into %2B as
                                // well.
                                if (site.PlusChar != string.Empty)
                                    _selectionText = _selectionText.Replace("+", site.PlusChar);
                                if (site.SpaceChar != string.Empty)
                                    _selectionText = _selectionText.Replace(" ", site.SpaceChar);
                                if (site.QuoteChar != string.Empty)
                                    _selectionText = _selectionText.Replace("\"", site.QuoteChar);

                                // The address is UrlPre, the substituted text and UrlPost joined
                                // with no further encoding.
                                FileUtilities.LaunchHTMLPage(site.UrlPre + _selectionText + site.UrlPost, false);
                            }
                    }
                }
            }





            // User-defined sites from the settings are checked next; the first one whose MenuText
            // matches is handed to ExecuteFactFind and ends the method.
            foreach(AdminFactFinderSite site in _settings.FactFinder.AdminFactFinderSites)
            {
                
                if(site.MenuText == WebSite)
                {
                        ExecuteFactFind(site, WebSite, text);
                    return;
                }
            }
        }

        /// <summary>
        /// Executes the fact find.
        /// </summary>
        /// <param name="site">The site.</param>
        /// <param name="WebSite">The web site.</param>
        /// <param name="text">The text.</param>
        internal void ExecuteFactFind(AdminFactFinderSite site, string WebSite, string text)
        {

            // Runs one site search with the same steps as the admin branch of DoFactFind, but the
            // template is read from the user path, tabs and line breaks are kept, and no check for
            // other open dialogs is made before the entry form is shown. It reads _hClass without
            // assigning it, so a caller must have set it first.
            _settings = ApplicationSettings.Instance;
            _settings.FactFinder.DefaultSearch = WebSite;
            string _selectionText;

            if (text == string.Empty)
            {
                _selectionText = _hClass.GetSelectionText(false);
            }
            else
            {
                _selectionText = text;
            }

            // An empty selection with no supplied text opens the manual entry form, which is wired
            // to the same handlers as in DoFactFind.
            if (_selectionText == string.Empty && text == string.Empty)
            {
                FactFinderTextEntryForm frmTextEntryForm = new FactFinderTextEntryForm();
                frmTextEntryForm.RunFactFinder += new FactFinderTextEntryForm.RunFactFind(frmTextEntry_RunFactFinder);
                frmTextEntryForm.Closing += new CancelEventHandler(frmTextEntry_Closing);
                frmTextEntryForm.Show();
                Application.DoEvents();
                frmTextEntryForm.Focus();
                frmTextEntryForm.txtText.Focus();
                _hClass.SetTargetWindow((uint)frmTextEntryForm.Handle);
                Application.DoEvents();
                this._factFinderManualTextEntryOpen = true;
                return;
            }

            if (site.Get == false)
            {
                // read template
                StreamReader sr = new StreamReader(_settings.CurrentPath.UserPath + "\\" + site.TemplateName);
                string _template = sr.ReadToEnd();
                sr.Close();

                // The template's placeholder token is replaced, case-sensitively, by the
                // HTML-encoded search text.
                _template = _template.Replace("jalnetro", System.Web.HttpUtility.HtmlEncode(_selectionText));

                // create new temp file with text replacement
                string _tempPath = System.IO.Path.GetTempPath();
                StreamWriter sw = new StreamWriter(_tempPath + "\\" + site.TemplateName);
                sw.Write(_template);
                sw.Close();

                // open new file
                Process _tempProc = new Process();

                _tempProc.StartInfo.FileName = _tempPath + "\\" + site.TemplateName;
                _tempProc.Start();
            }
            else
            {
                if (site.PlusChar != string.Empty)
                    _selectionText = _selectionText.Replace("+", site.PlusChar);
                if (site.SpaceChar != string.Empty)
                    _selectionText = _selectionText.Replace(" ", site.SpaceChar);
                if (site.QuoteChar != string.Empty)
                    _selectionText = _selectionText.Replace("\"", site.QuoteChar);

                // As in the admin branch, the URL is built from UrlPre, the substituted text and
                // UrlPost, with no further encoding.
                FileUtilities.LaunchHTMLPage(site.UrlPre + _selectionText + site.UrlPost, false);
            }


        }

        /// <summary>
        /// Handles the _ drop click.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void _toolbar_DropClick(object sender, System.EventArgs e)
        {
            // Records whether the button was already a toggle button and already toggled, so that
            // only the changes made here are undone after the menu closes.
            bool wasToggleButton = false;
            bool wasToggled = false;
            try
            {
                // The button is made a pressed toggle for as long as its menu is showing.
                if (!((THControls.ToolBarButton)sender).ToggleButton)
                {
                    ((THControls.ToolBarButton)sender).ToggleButton = true;
                }
                else
                {
                    wasToggleButton = true;
                }

                if (!((THControls.ToolBarButton)sender).Toggled)
                {
                    ((THControls.ToolBarButton)sender).Toggled = true;
                }
                else
                {
                    wasToggled = true;
                }


                // Auto-hide is switched off so the bar stays visible while the menu shows, and
                // _autoHideCheck records that this handler turned it off.
                if (_appbar.AutoHide == true)
                {
                    _autoHideCheck = true;
                    _appbar.AutoHide = false;
                }

                // The menu anchor depends on the dock side, e.g. docked at the top with the button
                // at Left 200 and ButtonHeight 40, the menu opens at (200, 40), just below the
                // button. Any dock style not listed keeps (0, 0).
                Point p = new Point(0, 0);

                switch (_toolbar.DockStyle)
                {
                    case THControls.DockType.dt_Left:

                        // A button whose Tag is this particular string is offset right by
                        // ButtonMenuWidth.
                        if (((THControls.ToolBarButton)sender).Tag as string == "jalnetro")
                        {
                            p = new Point(((Control)sender).Left + _toolbar.ButtonMenuWidth, _toolbar.ButtonHeight);
                        }
                        else
                        {
                            p = new Point(((Control)sender).Left, _toolbar.ButtonHeight);
                        }

                        break;
                   case THControls.DockType.dt_Top:

                        p = new Point(((Control)sender).Left, _toolbar.ButtonHeight);               

                        break;
                   case THControls.DockType.dt_Right:

                        // When docked right, the menu is anchored at x 0 and the button's Top.
                        p = new Point(0, ((Control)sender).Top);

                        break;
                    case THControls.DockType.dt_Bottom:

                        // When docked at the bottom, the menu is anchored one button width across,
                        // at the button's Top.
                        p = new Point(_toolbar.ButtonWidth, ((Control)sender).Top);

                        break;
                }

                

                // The button's Tag text selects which menu is shown. A null Tag throws here and
                // goes to the catch, which skips the restore steps below.
                this.DisplayMenuEvent(((THControls.ToolBarButton)sender).Tag.ToString(), _appbar.ThisAsWinForm, p);


                // Undoes only the pressed state added by this handler, and clears the highlight
                // that pressing left behind.
                if (!wasToggled)
                {
                    ((THControls.ToolBarButton)sender).Toggled = false;
                    ((THControls.ToolBarButton)sender).setHighlight(false);
                }

                // The button goes back to a plain button only if it was not a toggle button before
                // the click.
                if (!wasToggleButton)
                {
                    ((THControls.ToolBarButton)sender).ToggleButton = false;
                }
            }
            catch (Exception oExcep)
            {
                Trace.WriteLine(oExcep.ToString());
            }
        }
    }
}
