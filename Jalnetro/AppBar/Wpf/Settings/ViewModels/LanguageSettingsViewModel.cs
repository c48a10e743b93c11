/*
 * Builds the list of UI languages the app can switch to and applies the user's choice.
 * PopulateLanguages scans the immediate subfolders of the application's base directory and keeps a
 * folder only when its name is a known .NET culture name, it holds a Resources.resources.dll, and
 * LanguageAvailability accepts it. The list is rebuilt in place whenever the injected resources
 * raise CultureChanged. CurrentLanguage writes the new name to the language settings, switches
 * both the injected resources and the shared Resources.Instance, refreshes licensing UI according
 * to exam mode, then raises a local and a global change notification.
 */
using CommonControls;
using Jalnetro.ReadAndWrite.UI;
using System;
using System.Collections.ObjectModel;
using Jalnetro.ReadAndWrite.UI.Settings.CultureExtension;
using System.Linq;
using System.IO;
using System.Globalization;
using RW8;

using Licensing = Jalnetro.ReadAndWrite.Licensing;

namespace Jalnetro.AppBar.Wpf.Settings.ViewModels
{
    public class LanguageSettingsViewModel : ObservableObject
    {
        private ILanguageSettings languageSettings;
        private IResources resources;
        private readonly ILanguagePackDetector languagePackDetector;

        public LanguageSettingsViewModel(ILanguageSettings languageSettings, IResources resources, ILanguagePackDetector languagePackDetector = null)
        {
            this.languageSettings = languageSettings;
            this.resources = resources;
            // With no detector passed in, a LanguagePackDetector built with a null argument is
            // used, so the availability check always has a detector.
            this.languagePackDetector = languagePackDetector ?? new LanguagePackDetector(null);
            resources.CultureChanged += Resources_CultureChanged;
            PopulateLanguages();
        }

        private void Resources_CultureChanged(object sender, EventArgs e)
        {
            PopulateLanguages();
            // A null property name means, under INotifyPropertyChanged, that all properties
            // changed, so CurrentLanguage and IsVisible are re-read after the list is rebuilt.
            RaisePropertyChangedEvent(null);
        }


        private ObservableCollection<CultureInfoExtended> languages = new ObservableCollection<CultureInfoExtended>();
        private void PopulateLanguages()
        {
            // The same collection instance is cleared and refilled rather than replaced, so the
            // bound Languages list receives the collection-change notifications without the
            // binding having to be re-pointed.
            languages.Clear();

            string[] dir = Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory);
            // Contains below uses ordinal, case-sensitive string equality, so a folder named
            // "fr-fr" does not match the culture name "fr-FR" and is skipped.
            var validCultures = CultureInfo.GetCultures(CultureTypes.AllCultures).OrderBy(c => c.Name).Select(c => c.Name);
            string info = string.Empty;
            foreach (string folder in dir)
            {
                info = Path.GetFileName(folder);

                // The checks short-circuit left to right, so the file check and the availability
                // check run only for folders whose name is a culture name.
                if (validCultures.Contains(info) && CheckIfValidResourceFolder(folder) && ShouldShowLanguage(info))
                {
                    CultureInfoExtended ci = new CultureInfoExtended(info);
                    languages.Add(ci);
                }
            }
        }

        /// <summary>
        /// Determines whether the target locale should be shown on the language switch dropdown list.
        /// </summary>
        /// <param name="locale"> Culture info in target locale. </param>
        /// <returns> True if locale should be shown on UI, false otherwise. </returns>
        internal bool ShouldShowLanguage(string locale)
        {
            return LanguageAvailability.IsAvailable(locale, languagePackDetector);
        }

        ///<summary> Returns true if resources folder is valid </summary>
        private bool CheckIfValidResourceFolder(string directoryPath)
        {
            bool retVal = false;
            try
            {
                DirectoryInfo di = new DirectoryInfo(directoryPath);

                // GetFiles searches only the folder itself, not its subfolders, and the folder
                // counts as valid as soon as one match is found.
                if (di.GetFiles("Resources.resources.dll").Length > 0)
                {
                    retVal = true;
                }

            }
            catch (Exception)
            {
                // swallow this exception as it is read only access for AppDomain.CurrentDomain.BaseDirectory
            }
            // Any exception during the lookup leaves retVal false, so an unreadable folder is
            // simply left out of the list.
            return retVal;
        }

        public CultureInfoExtended CurrentLanguage
        {
            get
            {
                // Each read builds a new instance from the stored language name, so the returned
                // object is never one of the instances held in Languages.
                return new CultureInfoExtended(languageSettings.Language);
            }
            set
            {
                // A null value or the language that is already set is ignored, so licensing
                // refresh and both notifications run only on a real change.
                if (value != null && languageSettings.Language != value.Name)
                {
                    //Set the language (this will change the current culture)
                    languageSettings.Language = value.Name;
                    resources.SetCulture(value);

                    // Outside exam mode all features and the freemium title-bar text are shown
                    // again; in exam mode only the toolbar buttons are updated, with false passed
                    // in.
                    if (!ApplicationSettings.Instance.AppBar.ExamMode)
                    {
                        Licensing.Activation.ShowAllFeatures();
                        Licensing.Activation.ShowFreemiumLicenceInformationOnTitleBar();
                    }
                    else
                    {
                        Licensing.Activation.UpdateToolbarButtonsForExamMode(false);
                    }

                    // The shared Resources.Instance is switched using the name read back from
                    // ApplicationSettings.Instance.AppBar.Language, not from value.
                    Resources.Instance.SetCulture(new System.Globalization.CultureInfo(ApplicationSettings.Instance.AppBar.Language));
                    RaisePropertyChangedEvent("CurrentLanguage");
                    GlobalEvents.OnLanguageSettingsChaged(new System.ComponentModel.PropertyChangedEventArgs("CurrentLanguage"));
                }
            }
        }

        public ObservableCollection<CultureInfoExtended> Languages
        {
            get
            {
                return languages;
            }
        }

        public Boolean IsVisible
        {
            // With zero or one language found there is nothing to choose, so the selector is
            // reported as hidden.
            get { return languages.Count > 1; }
        }
    }
}
