// Stand-in for the product's mind mapper and research folder engine (Mind_Mapping.Property_Controller),
// which gathers facts (text, clipboard content, screenshots, highlights) for the user. This one files
// them in a "Fact Folder" under the user's folder: text in FactFolder.txt, pictures as PNG files,
// and shows that folder when asked to display them. It opens no mind-map windows of its own.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Mind_Mapping.Property_Interfaces;

namespace Mind_Mapping.Property_Controller
{
    public class PropertyController
    {
        private static PropertyController _instance;
        private readonly string _folder;

        public event WebHoverStateChangedDelegate WebHoverStateChanged;

        private PropertyController(string userPath)
        {
            _folder = Path.Combine(userPath ?? Path.GetTempPath(), "Fact Folder");
        }

        public static PropertyController Instance
        {
            get { return _instance; }
        }

        public static void CreateSingletonInstance(string userPath)
        {
            if (_instance == null)
            {
                _instance = new PropertyController(userPath);
            }
        }

        public static void DestroySingletonInstance()
        {
            _instance = null;
        }

        internal string Folder
        {
            get { return _folder; }
        }

        public WindowManager WindowManager { get; } = new WindowManager();

        public void AddDraggedText(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                File.AppendAllText(Path.Combine(CreatedFolder(), "FactFolder.txt"), text + Environment.NewLine);
            }
        }

        public void AcquirePropertyFromHighlights(string highlights)
        {
            AddDraggedText(highlights);
        }

        public void ScreenShotImage(Image image)
        {
            if (image != null)
            {
                image.Save(Path.Combine(CreatedFolder(), "Screenshot " + DateTime.Now.ToString("yyyyMMdd HHmmss") + ".png"), ImageFormat.Png);
            }
        }

        /// <summary>Files the clipboard's text or picture. The category is not used: facts are not sorted.</summary>
        public void AcquirePropertyFromClipboard(Category category)
        {
            string text = null;
            Image image = null;
            // The clipboard can only be read on a single-threaded apartment thread, and the
            // callers run on the thread pool.
            var reader = new Thread(() =>
            {
                if (Clipboard.ContainsText())
                {
                    text = Clipboard.GetText();
                }
                else if (Clipboard.ContainsImage())
                {
                    image = Clipboard.GetImage();
                }
            });
            reader.SetApartmentState(ApartmentState.STA);
            reader.Start();
            reader.Join();
            AddDraggedText(text);
            ScreenShotImage(image);
        }

        public void AcquireProperty()
        {
            AcquirePropertyFromClipboard(null);
        }

        /// <summary>Web hover collects what the user has copied from the web page; it is on while that runs.</summary>
        public void WebHover()
        {
            WebHoverStateChanged?.Invoke(true);
            AcquirePropertyFromClipboard(null);
            WebHoverStateChanged?.Invoke(false);
        }

        public void DisplayPropertyBag()
        {
            Process.Start(CreatedFolder());
        }

        private string CreatedFolder()
        {
            Directory.CreateDirectory(_folder);
            return _folder;
        }
    }

    /// <summary>The mind-map windows the controller has open.</summary>
    public class WindowManager
    {
        public Form[] WindowList { get; } = new Form[0];
    }
}

namespace Mind_Mapping.Property_Interfaces
{
    public delegate void WebHoverStateChangedDelegate(bool webHoverActive);

    /// <summary>A heading facts can be filed under.</summary>
    public class Category
    {
    }

    public static class RemotingRegistrar
    {
        /// <summary>The controller runs inside the toolbar here, so ending it is releasing it.</summary>
        public static void KillPropertyControllerProcess()
        {
            Property_Controller.PropertyController.DestroySingletonInstance();
        }

        /// <summary>Copies the collected facts into the destination folder.</summary>
        public static void ExportControllerSettings(string destinationFolder)
        {
            Property_Controller.PropertyController controller = Property_Controller.PropertyController.Instance;
            if (controller == null || !Directory.Exists(controller.Folder))
            {
                return;
            }
            string target = Path.Combine(destinationFolder, "Fact Folder");
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(controller.Folder))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            }
        }
    }
}

namespace Jalnetro.ReadAndWrite.PropertyController
{
    /// <summary>Passes the controller's web hover state on to the toolbar.</summary>
    public class PropertyControllerEventWrapper
    {
        public event Mind_Mapping.Property_Interfaces.WebHoverStateChangedDelegate LocalWebHoverStateChanged;

        public void OnWebHoverStateChanged(bool webHoverActive)
        {
            LocalWebHoverStateChanged?.Invoke(webHoverActive);
        }
    }
}
