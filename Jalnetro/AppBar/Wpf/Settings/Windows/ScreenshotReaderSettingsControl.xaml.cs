/*
 * Registers the screenshot reader's three setting controls for search, each under its own label's
 * text; the labels themselves get no separate entries.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// Interaction logic for ScreenshotReaderSettingsControl.xaml
    /// </summary>
    public partial class ScreenshotReaderSettingsControl : SettingsSectionControl
    {
        public ScreenshotReaderSettingsControl()
        {
            InitializeComponent();
        }

        public override void CreateSearchTerms()
        {
            SearchTerms.Add(CaptureBySettingControl, GetSearchTextFromLabel(CaptureBySettingLabel));
            SearchTerms.Add(ScreenshotToSettingControl, GetSearchTextFromLabel(ScreenshotToSettingLabel));
            SearchTerms.Add(AppendToMSWordSettingControl, GetSearchTextFromLabel(AppendToMSWordSettingLabel));
        }
    }
}
