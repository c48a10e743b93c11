// Stand-in for the product's research folder toolbar (ResearchWindowToolbar): a small window whose
// buttons take a screenshot, collect highlights, add a note (typed or dropped text) or open the
// research folder; each button raises the event the toolbar acts on.
using System;
using System.Windows;
using System.Windows.Controls;
using Stubs;

namespace ResearchWindowToolbar
{
    public static class ResearchFolder
    {
        /// <summary>The settings give the window's appearance; the stand-in uses a plain window.</summary>
        public static ResearchFolderToolbarViewModel CreateResearchFolderInstance(object settings)
        {
            return new ResearchFolderToolbarViewModel();
        }
    }

    public class ResearchFolderToolbarViewModel
    {
        public event EventHandler OpenScreenshotReaderEvent;
        public event EventHandler OpenResearchFolderEvent;
        public event EventHandler AddNoteEvent;
        public event EventHandler CollectHighlightsEvent;

        public ResearchFolderToolbarViewModel()
        {
            var note = new TextBox { AcceptsReturn = true, Height = 60, AllowDrop = true };
            var panel = new StackPanel();
            panel.Children.Add(MakeButton("Screenshot", () => OpenScreenshotReaderEvent?.Invoke(this, EventArgs.Empty)));
            panel.Children.Add(MakeButton("Collect highlights", () => CollectHighlightsEvent?.Invoke(this, EventArgs.Empty)));
            panel.Children.Add(note);
            panel.Children.Add(MakeButton("Add note", () =>
            {
                DraggedText = note.Text;
                AddNoteEvent?.Invoke(this, EventArgs.Empty);
                note.Clear();
            }));
            panel.Children.Add(MakeButton("Open research folder", () => OpenResearchFolderEvent?.Invoke(this, EventArgs.Empty)));
            Window = new StandInWindow("Research Folder") { Content = panel, SizeToContent = SizeToContent.Height };
        }

        /// <summary>The text of the note being added; empty means the clipboard is to be added.</summary>
        public string DraggedText { get; private set; } = string.Empty;

        public StandInWindow Window { get; }

        private static Button MakeButton(string text, Action click)
        {
            var button = new Button { Content = text, Margin = new Thickness(2) };
            button.Click += (sender, e) => click();
            return button;
        }
    }
}
