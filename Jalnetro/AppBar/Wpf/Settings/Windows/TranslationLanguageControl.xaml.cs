/*
 * Code-behind for a translation language settings section that only loads its XAML. Its
 * CreateSearchTerms override adds no entries to SearchTerms.
 */
using System.Windows.Controls;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// Interaction logic for TranslationLanguageControl.xaml
    /// </summary>
    public partial class TranslationLanguageControl : SettingsSectionControl
    {
        public TranslationLanguageControl()
        {
            InitializeComponent();
        }

        public override void CreateSearchTerms()
        {
        }
    }
}
