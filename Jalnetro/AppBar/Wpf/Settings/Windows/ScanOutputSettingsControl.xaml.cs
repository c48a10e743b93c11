/*
 * Settings section for scan output that builds search text for each output group, limits typed
 * file names to a small character set, lets the user pick a save folder, and restores a default
 * file name when the name box is left empty. Search entries go to the inherited SearchTerms
 * collection, while the folder and file name go to the ScanOutputSettingsViewModel held in
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Jalnetro.AppBar.Wpf.Settings.ViewModels;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Text;
using UserControl = System.Windows.Controls.UserControl;
using TextBox = System.Windows.Controls.TextBox;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    public partial class ScanOutputSettingsControl : SettingsSectionControl
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public ScanOutputSettingsControl()
        {
            InitializeComponent();
        }

        public override void CreateSearchTerms()
        {
            //Save Options
            StringBuilder stb = new StringBuilder();

            // Each output group is registered once, keyed by its container, with the text of all
            // its labels joined one per line, so a query that matches any of those labels finds
            // the whole group.
            stb.AppendLine(GetSearchTextFromLabel(SaveOptionsLabel));
            stb.AppendLine(GetSearchTextFromLabel(SaveLocationLabel));
            stb.AppendLine(GetSearchTextFromLabel(FilePathLabel));
            stb.AppendLine(GetSearchTextFromLabel(PrefixLabel));

            SearchTerms.Add(ScanningSaveOptions, stb.ToString());
            // Clearing the builder after each Add keeps one group's label text out of the next
            // group's entry.
            stb.Clear();

            //PDF Output Options
            stb.AppendLine(GetSearchTextFromLabel(PDFOutputLabel));
            stb.AppendLine(GetSearchTextFromLabel(PDFTextOnlyLabel));
              
            SearchTerms.Add(ScanningPDFOutput, stb.ToString());
            stb.Clear();
            
            
            //Word Output Options
            stb.AppendLine(GetSearchTextFromLabel(WordOutputLabel));
            stb.AppendLine(GetSearchTextFromLabel(WordTextAndPicLabel));
            
            SearchTerms.Add(ScanningWordOutput, stb.ToString());
            stb.Clear();
            
            //ePub Output Options
            stb.AppendLine(GetSearchTextFromLabel(ePubOutputLabel));
            stb.AppendLine(GetSearchTextFromLabel(ePubHeadingLabel));
            
            SearchTerms.Add(ScanningEPubOutput, stb.ToString());
            stb.Clear();
            
            // Addition output options
            stb.AppendLine(GetSearchTextFromLabel(additionOutputLabel));
            stb.AppendLine(GetSearchTextFromLabel(ePubEnableLabel));
            stb.AppendLine(GetSearchTextFromLabel(webEnableLabel));
            
            SearchTerms.Add(ScanningOutputTypes, stb.ToString());
        }

        private void tbfileName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
                    Regex regex = new Regex(@"^[\w\-. ]+$");
                    // Each typed chunk may hold only word characters, hyphens, dots or spaces;
                    // marking the event handled blocks anything else, so a typed slash never
                    // reaches the box.
                    e.Handled = !regex.IsMatch(e.Text);
        }

        private void SaveLocationButton_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = ((ScanOutputSettingsViewModel)DataContext);
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            // The chosen path is written to the view model only on OK, so cancelling keeps the
            // current folder.
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                viewModel.DefaultFilePath = folderBrowserDialog.SelectedPath;
            }
        }

        private void tbfileName_LostFocus(object sender, RoutedEventArgs e)
        {
            // An empty box is reset to Scan in both the view model and the text box, so the name
            // is not left blank once focus leaves.
            if (string.IsNullOrEmpty(((TextBox)e.Source).Text))
            {
                var viewModel = ((ScanOutputSettingsViewModel)DataContext);
                viewModel.DefaultFileName = "Scan";
                tbfileName.Text = "Scan";
            }
        }
    }
}
