// Stand-in for the folder browser dialog library the toolbar uses to pick a settings folder
// (RW8.FolderBrowser): shows the Windows folder dialog and reports the chosen folder through
// SelectionChanged, so the caller can refuse it by leaving OK disabled.
using System;
using System.Windows.Forms;

namespace RW8
{
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public delegate void ValidationFailedEventHandler(object sender, ValidationFailedEventArgs e);

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    /// <summary>Raised when the path typed in the edit box is not a folder.</summary>
    public class ValidationFailedEventArgs : EventArgs
    {
        public ValidationFailedEventArgs(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public class FolderBrowserFilter
    {
        public bool ApplyFilter { get; set; }
    }

    public class FolderBrowser
    {
        public event EventHandler Initialized;
        public event SelectionChangedEventHandler SelectionChanged;
        public event ValidationFailedEventHandler ValidationFailed;

        public string Title { get; set; } = string.Empty;
        public string StatusText { get; set; } = string.Empty;
        public bool ResizeEnabled { get; set; }
        public string InitialPath { get; set; } = string.Empty;
        public bool NewDialogStyle { get; set; }
        public bool ShowEditBox { get; set; }
        public bool ValidateEditBox { get; set; }
        public bool NoNewFolderButton { get; set; }
        public bool IncludeFiles { get; set; }
        public string RootPath { get; set; } = string.Empty;
        public FolderBrowserFilter Filter { get; } = new FolderBrowserFilter();
        public bool OkButtonEnabled { get; set; } = true;
        public string OkButtonText { get; set; } = "OK";
        public string SelectedPath { get; private set; } = string.Empty;

        /// <summary>
        /// Returns OK for a folder the SelectionChanged handlers left OK enabled for; a folder they
        /// refuse shows the dialog again, as a disabled OK button would keep the user choosing.
        /// </summary>
        public DialogResult ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog { Description = Title + Environment.NewLine + StatusText, SelectedPath = InitialPath, ShowNewFolderButton = !NoNewFolderButton })
            {
                Initialized?.Invoke(this, EventArgs.Empty);
                while (dialog.ShowDialog() == DialogResult.OK)
                {
                    if (ValidateEditBox && !System.IO.Directory.Exists(dialog.SelectedPath))
                    {
                        ValidationFailed?.Invoke(this, new ValidationFailedEventArgs(dialog.SelectedPath));
                        continue;
                    }
                    SelectedPath = dialog.SelectedPath;
                    SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(SelectedPath));
                    if (OkButtonEnabled)
                    {
                        return DialogResult.OK;
                    }
                }
                return DialogResult.Cancel;
            }
        }
    }
}
