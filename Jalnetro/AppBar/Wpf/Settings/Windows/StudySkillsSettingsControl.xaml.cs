namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// The study skills section: how collected highlights are separated and ordered.
    /// </summary>
    public partial class StudySkillsSettingsControl : SettingsSectionControl
    {
        public StudySkillsSettingsControl()
        {
            InitializeComponent();
        }
    }
}
