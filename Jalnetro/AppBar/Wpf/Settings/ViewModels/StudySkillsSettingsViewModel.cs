/*
 * Exposes study-skills highlight settings to the settings page. Three option lists pair an enum
 * value with a localized label for highlight separator, colour separator and collect order; each
 * selected-item property maps the stored enum value onto an entry of its list. The remaining
 * properties pass booleans straight through to IStudySkillsSettings. The lists are filled in the
 * constructor and refilled whenever the resources raise CultureChanged, after which the matching
 * selected-item property is announced so the control picks the entry carrying the new label. Every
 * setter writes to the settings and notifies only when the stored value actually differs.
 */
using RW8;
using Jalnetro.ReadAndWrite.UI;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using StudySkillsSettings = RW8.StudySkillsSettings;
using CommonControls;
using System;

namespace Jalnetro.AppBar.Wpf.Settings.ViewModels
{
    public class StudySkillsSettingsViewModel : ObservableObject
    {
        /// <summary>
        /// The backing settings object that the getters read from and the setters write to; the
        /// view model keeps none of these values itself.
        /// </summary>
        private IStudySkillsSettings studySkillsSettings;
        private IResources resources;

        /// <summary>
        /// These three collections are created once and only cleared and refilled afterwards, so
        /// bindings to the list properties stay attached across language changes.
        /// </summary>
        private ObservableCollection<KeyValuePair<StudySkillsSettings.HighlightSep, string>> highlightSeparators = new ObservableCollection<KeyValuePair<StudySkillsSettings.HighlightSep, string>>();
        private ObservableCollection<KeyValuePair<StudySkillsSettings.ColorSep, string>> colorSeparators = new ObservableCollection<KeyValuePair<StudySkillsSettings.ColorSep, string>>();
        private ObservableCollection<KeyValuePair<StudySkillsSettings.HighlightOrderBy, string>> collectOrders = new ObservableCollection<KeyValuePair<StudySkillsSettings.HighlightOrderBy, string>>();

        public StudySkillsSettingsViewModel(IStudySkillsSettings studySkillsSettings, IResources resources)
        {
            this.studySkillsSettings = studySkillsSettings;
            this.resources = resources;
            this.resources.CultureChanged += Resources_CultureChanged;

            // The lists must be filled before any selected-item getter runs, since each getter
            // calls ElementAt(0), which throws on an empty list.
            PopulateHighlightSeparatorsOptions();
            PopulateColorSeparatorsOptions();
            PopulateCollectOrderOptions();
        }

        /// <summary>
        /// Each list is refilled before its selected property is raised; KeyValuePair equality
        /// compares the label as well as the key, so the getter has to hand back the pair with the
        /// new label to match an entry of the rebuilt list.
        /// </summary>
        private void Resources_CultureChanged(object sender, EventArgs e)
        {
            PopulateHighlightSeparatorsOptions();
            RaisePropertyChangedEvent("HighlightSeparator");

            PopulateColorSeparatorsOptions();
            RaisePropertyChangedEvent("ColorSeparator");

            PopulateCollectOrderOptions();
            RaisePropertyChangedEvent("CollectOrder");
        }

        /// <summary>
        /// The order of the Adds is the order shown in the dropdown, and sepLine being first makes
        /// it the fallback selection when the stored value matches no entry.
        /// </summary>
        private void PopulateHighlightSeparatorsOptions()
        {
            highlightSeparators.Clear();

            highlightSeparators.Add(
                new KeyValuePair<StudySkillsSettings.HighlightSep, string>(
                    StudySkillsSettings.HighlightSep.sepLine,
                    resources.GetLocalizedValue("SettingsHighlightsSeparateByLine")
                )
            );

            highlightSeparators.Add(
                new KeyValuePair<StudySkillsSettings.HighlightSep, string>(
                    StudySkillsSettings.HighlightSep.sepNone,
                    resources.GetLocalizedValue("SettingsHighlightsSeparateByNone")
                )
            );

            highlightSeparators.Add(
                new KeyValuePair<StudySkillsSettings.HighlightSep, string>(
                    StudySkillsSettings.HighlightSep.sepSpace,
                    resources.GetLocalizedValue("SettingsHighlightsSeparateBySpace")
                )
            );

            highlightSeparators.Add(
                new KeyValuePair<StudySkillsSettings.HighlightSep, string>(
                    StudySkillsSettings.HighlightSep.sepTab,
                    resources.GetLocalizedValue("SettingsHighlightsSeparateByTab")
                )
            );
        }

        /// <summary>
        /// sepNone is added first, so it is the fallback selection; the sepLine value is presented
        /// with the paragraph label, not a line label.
        /// </summary>
        private void PopulateColorSeparatorsOptions()
        {
            colorSeparators.Clear();

            colorSeparators.Add(
                new KeyValuePair<StudySkillsSettings.ColorSep, string>(
                    StudySkillsSettings.ColorSep.sepNone,
                    resources.GetLocalizedValue("SettingsHighlightsSeparateColorsByNone")
                )
            );

            colorSeparators.Add(
                new KeyValuePair<StudySkillsSettings.ColorSep, string>(
                    StudySkillsSettings.ColorSep.sepPage,
                    resources.GetLocalizedValue("SettingsHighlightsSeparateColorsByPage")
                )
            );

            colorSeparators.Add(
                new KeyValuePair<StudySkillsSettings.ColorSep, string>(
                    StudySkillsSettings.ColorSep.sepLine,
                    resources.GetLocalizedValue("SettingsHighlightsSeparateColorsByParagraph")
                )
            );
        }

        /// <summary>
        /// ohbColor is added first, so it is the fallback selection when the stored order matches
        /// no entry.
        /// </summary>
        private void PopulateCollectOrderOptions()
        {
            collectOrders.Clear();

            collectOrders.Add(
                new KeyValuePair<StudySkillsSettings.HighlightOrderBy, string>(
                    StudySkillsSettings.HighlightOrderBy.ohbColor, 
                        resources.GetLocalizedValue("SettingsHighlightsOrderByColor")
                )
            );

            collectOrders.Add(
                new KeyValuePair<StudySkillsSettings.HighlightOrderBy, string>(
                    StudySkillsSettings.HighlightOrderBy.ohbPosition,
                    resources.GetLocalizedValue("SettingsHighlightsOrderByPosition")
                )
            );

            collectOrders.Add(
                new KeyValuePair<StudySkillsSettings.HighlightOrderBy, string>(
                    StudySkillsSettings.HighlightOrderBy.ohbTime,
                    resources.GetLocalizedValue("SettingsHighlightsOrderByTime")
               )
            );
        }

        public ObservableCollection<KeyValuePair<StudySkillsSettings.HighlightSep, string>> HighlightSeparators
        {
            get
            {
                return highlightSeparators;
            }
        }

        public ObservableCollection<KeyValuePair<StudySkillsSettings.ColorSep, string>> ColorSeparators
        {
            get
            {
                return colorSeparators;
            }
        }

        public ObservableCollection<KeyValuePair<StudySkillsSettings.HighlightOrderBy, string>> CollectOrders
        {
            get
            {
                return collectOrders;
            }
        }

        /// <summary>
        /// The getter scans the list for the pair whose key equals the stored value, for example a
        /// stored sepTab returns the fourth pair; a stored value not in the list returns the first
        /// pair, sepLine. The setter compares only the key, so assigning a pair with the same key
        /// and a different label writes nothing and raises nothing.
        /// </summary>
        public KeyValuePair<StudySkillsSettings.HighlightSep, string> HighlightSeparator
        {
            get
            {
                StudySkillsSettings.HighlightSep hightlightSep = studySkillsSettings.HighlightSeparator;
                KeyValuePair<StudySkillsSettings.HighlightSep, string> highlight = HighlightSeparators.ElementAt(0);
                foreach (KeyValuePair<StudySkillsSettings.HighlightSep, string> highlightSeparator in HighlightSeparators)
                {
                    if (highlightSeparator.Key == hightlightSep)
                    {
                        highlight = highlightSeparator;
                        break;
                    }
                }
                return highlight;
            }
            set
            {
                // KeyValuePair is a struct and cannot be null; a default pair carries the enum's
                // zero value with a null label and is written like any other key.
                if (studySkillsSettings.HighlightSeparator != value.Key)
                {
                    studySkillsSettings.HighlightSeparator = value.Key;
                    RaisePropertyChangedEvent("HighlightSeparator");
                }
            }
        }

        /// <summary>
        /// Same lookup as HighlightSeparator: the stored colour separator is matched against the
        /// keys of ColorSeparators, falling back to the first entry, sepNone.
        /// </summary>
        public KeyValuePair<StudySkillsSettings.ColorSep, string> ColorSeparator
        {
            get
            {
                StudySkillsSettings.ColorSep colorSep = studySkillsSettings.ColorSeparator;
                KeyValuePair<StudySkillsSettings.ColorSep, string> color = ColorSeparators.ElementAt(0);
                foreach (KeyValuePair<StudySkillsSettings.ColorSep, string> colorSeparator in ColorSeparators)
                {
                    if (colorSeparator.Key == colorSep)
                    {
                        color = colorSeparator;
                        break;
                    }
                }
                return color;
            }
            set
            {
                if (studySkillsSettings.ColorSeparator != value.Key)
                {
                    studySkillsSettings.ColorSeparator = value.Key;
                    RaisePropertyChangedEvent("ColorSeparator");
                }
            }
        }

        /// <summary>
        /// Same lookup as HighlightSeparator: the stored order is matched against the keys of
        /// CollectOrders, falling back to the first entry, ohbColor.
        /// </summary>
        public KeyValuePair<StudySkillsSettings.HighlightOrderBy, string> CollectOrder
        {
            get
            {
                StudySkillsSettings.HighlightOrderBy collOrder = studySkillsSettings.CollectOrder;
                KeyValuePair<StudySkillsSettings.HighlightOrderBy, string> order = CollectOrders.ElementAt(0);
                foreach (KeyValuePair<StudySkillsSettings.HighlightOrderBy, string> collectOrder in CollectOrders)
                {
                    if (collectOrder.Key == collOrder)
                    {
                        order = collectOrder;
                        break;
                    }
                }
                return order;
            }
            set
            {
                if (studySkillsSettings.CollectOrder != value.Key)
                {
                    studySkillsSettings.CollectOrder = value.Key;
                    RaisePropertyChangedEvent("CollectOrder");
                }
            }
        }

        /// <summary>
        /// Each boolean below is read live from the settings object; the setter writes and raises
        /// its own name only when the value differs, so a binding pushing back the current value
        /// causes no event.
        /// </summary>
        public bool MultiDocHighlighting
        {
            get
            {
                return studySkillsSettings.MultiDocHighlighting;
            }
            set
            {
                if (studySkillsSettings.MultiDocHighlighting != value) {
                    studySkillsSettings.MultiDocHighlighting = value;
                    RaisePropertyChangedEvent("MultiDocHighlighting");
                }
            }
        }

        /// <summary>
        /// The four colour flags each decide separately whether highlights of that colour are
        /// collected; none of them depends on another.
        /// </summary>
        public bool CollectYellowHighlight
        {
            get
            {
                return studySkillsSettings.CollectYellowHighlight;
            }
            set
            {
                if (studySkillsSettings.CollectYellowHighlight != value)
                {
                    studySkillsSettings.CollectYellowHighlight = value;
                    RaisePropertyChangedEvent("CollectYellowHighlight");
                }
            }
        }

        public bool CollectBlueHighlight
        {
            get
            {
                return studySkillsSettings.CollectBlueHighlight;
            }
            set
            {
                if (studySkillsSettings.CollectBlueHighlight != value)
                {
                    studySkillsSettings.CollectBlueHighlight = value;
                    RaisePropertyChangedEvent("CollectBlueHighlight");
                }
            }
        }

        public bool CollectGreenHighlight
        {
            get
            {
                return studySkillsSettings.CollectGreenHighlight;
            }
            set
            {
                if (studySkillsSettings.CollectGreenHighlight != value)
                {
                    studySkillsSettings.CollectGreenHighlight = value;
                    RaisePropertyChangedEvent("CollectGreenHighlight");
                }
            }
        }

        public bool CollectPinkHighlight
        {
            get
            {
                return studySkillsSettings.CollectPinkHighlight;
            }
            set
            {
                if (studySkillsSettings.CollectPinkHighlight != value)
                {
                    studySkillsSettings.CollectPinkHighlight = value;
                    RaisePropertyChangedEvent("CollectPinkHighlight");
                }
            }
        }
    }
}
