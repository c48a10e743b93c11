// Stand-in for the product's image dictionary window (Dictionary_Presentation_Layer), which shows
// pictures for the word looked up. It has no pictures: it shows the word only.
using System.Windows.Forms;

namespace Dictionary_Presentation_Layer
{
    public class ImageDictionaryForm : Form
    {
        public ImageDictionaryForm()
        {
            Text = "Image dictionary";
        }

        /// <summary>
        /// How words are picked up: from the mouse, the clipboard or the active window.
        /// </summary>
        public ApplicationSettings.ImageDictionaryType DictionaryMode { get; set; }

        public string LookupWord
        {
            set { Text = value; }
        }
    }
}
