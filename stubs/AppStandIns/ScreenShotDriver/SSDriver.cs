// Stand-in for the product's screenshot reader driver (ScreenShotDriver.SSDriver). It snips a screen
// region with ScreenShotOCRUtils.Snippet, has its recognition provider read the text, shows the text
// in a small reader window (speak, stop, add to the fact folder) where the spoken word is
// highlighted, and delivers the text to Word with ScreenshotWordExportHelper when asked to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Scanning.Ocr.Abstractions;
using ScreenShotOCRUtils;

namespace ScreenShotDriver
{
    public class SSDriver
    {
        public delegate void TextObtained(ArrayList recognisedWords);
        public delegate void ScreenShotClosed();
        public delegate void SpeakScreenShot();
        public delegate void StopScreenShot();
        public delegate void AddToFactFolder();

        /// <summary>How the region is chosen. The stand-in snips a rectangle for every kind.</summary>
        public enum CaptureType
        {
            Rectangle,
            Hover,
            FreeHand
        }

        private readonly int _screensWidth;
        private readonly int _screensHeight;
        private readonly List<int> _wordStarts = new List<int>();
        private IOcrRecognitionProvider _provider;
        private Form _reader;
        private RichTextBox _text;
        private Button _speak;

        public event TextObtained TextObtainedEvent;
        public event ScreenShotClosed ScreenShotClosedEvent;
        public event SpeakScreenShot SpeakScreenShotEvent;
        public event StopScreenShot StopScreenShotEvent;
        public event AddToFactFolder AddToFactFolderEvent;

        public SSDriver(int screensWidth, int screensHeight, double dpiRatio, IOcrRecognitionProvider provider)
        {
            _screensWidth = screensWidth > 0 ? screensWidth : SystemInformation.VirtualScreen.Width;
            _screensHeight = screensHeight > 0 ? screensHeight : SystemInformation.VirtualScreen.Height;
            _provider = provider;
        }

        /// <summary>The last screenshot taken.</summary>
        public Image MasterGrab { get; private set; }

        public bool HasRecognitionProvider
        {
            get { return _provider != null; }
        }

        public OcrEngineKind CurrentRecognitionEngineKind
        {
            get { return _provider != null ? _provider.EngineKind : default(OcrEngineKind); }
        }

        public IOcrRecognitionProvider CurrentRecognitionProvider
        {
            get { return _provider; }
        }

        public void SetRecognitionProvider(IOcrRecognitionProvider provider)
        {
            _provider = provider;
        }

        public void DisposeRecognitionProvider()
        {
            _provider?.Dispose();
            _provider = null;
        }

        public void GrabScreen(bool launchInWord, bool appendToWordDocument, CaptureType captureType)
        {
            GrabScreen(launchInWord, appendToWordDocument, Snippet.PositionX, Snippet.PositionY, false);
        }

        /// <summary>Snips a region (the position is where the last snip started) and reads it.</summary>
        public void GrabScreen(bool launchInWord, bool appendToWordDocument, int x, int y, bool forResearch)
        {
            Image image = Snippet.Snip(_screensHeight, _screensWidth);
            if (image == null)
            {
                ScreenShotClosedEvent?.Invoke();
                return;
            }
            MasterGrab = image;
            ShowReader(new Point(Snippet.PositionX, Snippet.PositionY + image.Height));
            if (forResearch)
            {
                AddToFactFolderEvent?.Invoke();
            }
            Recognise(image, launchInWord, appendToWordDocument);
        }

        private void Recognise(Image image, bool launchInWord, bool appendToWordDocument)
        {
            if (_provider == null)
            {
                return;
            }
            string imagePath = Path.Combine(Path.GetTempPath(), "Screenshot.png");
            string rtfPath = Path.Combine(Path.GetTempPath(), "Screenshot.rtf");
            image.Save(imagePath, ImageFormat.Png);
            Form reader = _reader;
            Task.Run(() => _provider.RecognizeAsync(imagePath, rtfPath)).ContinueWith(task => reader.BeginInvoke(new Action(() =>
            {
                // The reader may have been closed, or replaced by a newer screenshot, meanwhile.
                if (_reader != reader)
                {
                    return;
                }
                OcrScanResult result = task.IsFaulted ? OcrScanResult.Failed(task.Exception.InnerException.Message) : task.Result;
                if (!result.Success)
                {
                    _text.Text = result.ErrorMessage;
                    return;
                }
                ShowWords(result.PlainText ?? string.Empty);
                if (launchInWord && !ScreenshotWordExportHelper.DeliverToWord(result.ExportFilePath ?? rtfPath, appendToWordDocument, out string error))
                {
                    MessageBox.Show(error, "Screenshot Reader");
                }
            })));
        }

        private void ShowWords(string plainText)
        {
            var words = new ArrayList();
            _wordStarts.Clear();
            _text.Clear();
            // A word that ends a line carries a line separator, which the toolbar reads as a new line.
            foreach (Match line in Regex.Matches(plainText, @"[^\r\n]+"))
            {
                string[] lineWords = line.Value.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < lineWords.Length; i++)
                {
                    _wordStarts.Add(_text.TextLength);
                    _text.AppendText(lineWords[i] + (i == lineWords.Length - 1 ? "\n" : " "));
                    words.Add(lineWords[i] + (i == lineWords.Length - 1 ? "\u2028" : string.Empty));
                }
            }
            TextObtainedEvent?.Invoke(words);
        }

        private void ShowReader(Point location)
        {
            Close();
            _text = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, BackColor = Color.White };
            _speak = new Button { Text = "Speak", Dock = DockStyle.Left };
            var stop = new Button { Text = "Stop", Dock = DockStyle.Left };
            var factFolder = new Button { Text = "Add to Fact Folder", Dock = DockStyle.Left, AutoSize = true };
            var buttons = new Panel { Dock = DockStyle.Top, Height = 28 };
            buttons.Controls.Add(factFolder);
            buttons.Controls.Add(stop);
            buttons.Controls.Add(_speak);
            _speak.Click += (sender, e) => SpeakScreenShotEvent?.Invoke();
            stop.Click += (sender, e) => StopScreenShotEvent?.Invoke();
            factFolder.Click += (sender, e) => AddToFactFolderEvent?.Invoke();
            _reader = new Form { Text = "Screenshot Reader", TopMost = true, StartPosition = FormStartPosition.Manual, Location = location, Size = new Size(420, 220) };
            _reader.Controls.Add(_text);
            _reader.Controls.Add(buttons);
            _reader.FormClosed += (sender, e) =>
            {
                _reader = null;
                ScreenShotClosedEvent?.Invoke();
            };
            _reader.Show();
        }

        public void Close()
        {
            _reader?.Close();
        }

        public void ShowSpeakButton()
        {
            if (_speak != null)
            {
                _speak.Visible = true;
            }
        }

        public void ClearAllHighlights()
        {
            if (_reader != null)
            {
                _text.SelectAll();
                _text.SelectionBackColor = _text.BackColor;
                _text.Select(0, 0);
            }
        }

        /// <summary>Highlights the word at the index of the recognised words.</summary>
        public void HighLightWord(int wordIndex, Color colour)
        {
            if (_reader == null || wordIndex < 0 || wordIndex >= _wordStarts.Count)
            {
                return;
            }
            ClearAllHighlights();
            int end = wordIndex + 1 < _wordStarts.Count ? _wordStarts[wordIndex + 1] - 1 : _text.TextLength;
            _text.Select(_wordStarts[wordIndex], end - _wordStarts[wordIndex]);
            _text.SelectionBackColor = colour;
        }
    }
}
