/*
 * Builds one combined search entry for the scanning-device settings group and limits typed count
 * input to digits.
 */
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// Interaction logic for PageCountSettingsControl.xaml
    /// </summary>
    public partial class PageCountSettingsControl : SettingsSectionControl
    {
        public PageCountSettingsControl()
        {
            InitializeComponent();
        }

        public override void CreateSearchTerms()
        {
            // Label texts are joined one per line into a single string, and the group is
            // registered only under ScanningDeviceSetup, not per control.
            StringBuilder searchText = new StringBuilder();

            searchText.AppendLine(GetSearchTextFromLabel(UsingCountDownLabel));
            searchText.AppendLine(GetSearchTextFromLabel(CountLabel));
            searchText.AppendLine(GetSearchTextFromLabel(UsingADFLabel));
            searchText.AppendLine(GetSearchTextFromLabel(EnableDuplexLabel));
            searchText.AppendLine(GetSearchTextFromLabel(UsingCountDownLabel));

            SearchTerms.Add(ScanningDeviceSetup, searchText.ToString());
        }

        private void CountRadioButton_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Text))
            {
                // The pattern matches any run of non-digits, so Handled becomes true and the
                // keystroke is rejected: "7" passes, while "a" or "7a" is blocked; empty text
                // skips the check.
                Regex regex = new Regex("[^0-9]+");

                e.Handled = regex.IsMatch(e.Text);
            }
        }


    }
}
