using System.Windows;
using System.Windows.Controls.Primitives;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// The code-behind class for the Dragon NaturallySpeaking settings control
    /// </summary>
    public partial class DragonSettingsControl : SettingsSectionControl
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public DragonSettingsControl()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Create search terms for setting
        /// </summary>
        public override void CreateSearchTerms()
        {
            // This section has only one setting, so its label text is the whole search entry.
            SearchTerms.Add(DragonSettingControl, GetSearchTextFromLabel(DragonSettingLabel));
        }
      
    }
}
