/*
 * ExamModeConfiguration calls this with the effective mode and the licence locale.
 */
namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
	public interface ISettingSectionToggle
	{
		void SetSectionVisibility(string sectionName, bool visibile);
		void HideShowExamMenuItems(bool examMode, RW8.Locale locale);
	}
}
