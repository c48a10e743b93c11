/*
 * Settings section made only of its XAML content; CreateSearchTerms is overridden to do nothing,
 * so the base version does not run for this section.
 */
using Jalnetro.AppBar.Wpf.Settings.Windows;

namespace Jalnetro.ReadAndWrite.UI.Settings.Windows
{
    /// <summary>
    /// Interaction logic for TalkAndTypeSettingsControl.xaml
    /// </summary>
    public partial class TalkAndTypeSettingsControl : SettingsSectionControl
    {
        public TalkAndTypeSettingsControl()
        {
            this.InitializeComponent();
        }

        public override void CreateSearchTerms()
        {
            return;
        }
    }
}
