using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Jalnetro.AppBar.Wpf.Settings.Windows
{
    /// <summary>
    /// Base of every settings section: the search text of its settings and the settings that quick
    /// settings hide or show. It lives in CommonControls so the Homophones section can derive from it.
    /// </summary>
    public class SettingsSectionControl : UserControl
    {
        private Dictionary<FrameworkElement, string> searchTerms;

        /// <summary>
        /// Lower-case search text per setting, filled by CreateSearchTerms on first use (after the
        /// named children exist).
        /// </summary>
        public Dictionary<FrameworkElement, string> SearchTerms
        {
            get
            {
                if (searchTerms == null)
                {
                    searchTerms = new Dictionary<FrameworkElement, string>();
                    CreateSearchTerms();
                }
                return searchTerms;
            }
        }

        /// <summary>
        /// The labels and controls laid out directly in the section's panel.
        /// </summary>
        public IEnumerable<FrameworkElement> SettingControls =>
            (Content as Panel)?.Children.OfType<FrameworkElement>().ToList() ?? new List<FrameworkElement>();

        /// <summary>
        /// By default every label of the section that targets a control makes that control
        /// searchable by the label's text.
        /// </summary>
        public virtual void CreateSearchTerms()
        {
            foreach (var label in SettingControls.OfType<Label>())
            {
                if (label.Target is FrameworkElement target && !SearchTerms.ContainsKey(target))
                {
                    SearchTerms.Add(target, GetSearchTextFromLabel(label));
                }
            }
        }

        protected string GetSearchTextFromLabel(Label label)
        {
            return (label.Content?.ToString() ?? string.Empty).ToLower();
        }

        protected string GetSearchTextFromLabels(List<Label> labels)
        {
            return string.Join("\n", labels.Select(GetSearchTextFromLabel));
        }

        protected string GetSearchTextFromButton(Button button)
        {
            return (button.Content?.ToString() ?? string.Empty).ToLower();
        }
    }
}
