/*
 * Code-behind for the settings window. It decides which section buttons in the left-hand menu are
 * visible, opens a section by passing a button's Tag to the Settings control and highlighting that
 * button, and routes search-box text either to a setting search or to an admin-password prompt.
 * Visibility depends on the licence loaded by the single-argument constructor, per-feature
 * language restrictions, the market, and the exam and lockdown flags in
 * ApplicationSettings.Instance.AppBar. Exam or lockdown mode replaces the normal rules with
 * HideShowExamMenuItems. lastSettingsSectionSelected is shared state: the constructors, section
 * clicks, clearing the search and ShowLessLink_Click all read or write it.
 */
using CommonControls;
using MaterialDesignThemes.Wpf;
using RW8;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Jalnetro.AppBar.Wpf.Settings.Windows;
using Jalnetro.ReadAndWrite.Licensing;
using Jalnetro_Presentation_Services;

namespace Jalnetro.AppBar.Wpf.Settings
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : RWBaseWindow, ISettingSectionToggle
    {       
        /// <summary>
        /// I am not sure whether this is the correct way to do this 
        /// but it was the simplest means to keep track of what section
        /// the user last clicked.  It will be used to control initialisation
        /// of the window as well.
        /// </summary>
        private Button lastSettingsSectionSelected;
        /// <summary>
        /// Set to true only when Setup.ini names a user folder outside the common application data
        /// folder, and then passed to ShowAdminPassword. This class never assigns false to it, so
        /// once set it stays true for the life of the window.
        /// </summary>
        private bool GroupMode;
        /// <summary>
        /// Licence gate for the homophone section, set only by the single-argument constructor. The
        /// button is shown only when this flag is true and the language does not restrict
        /// "homophones".
        /// </summary>
        bool homophoneSectionIsAllowed = false;
        private RWLicence _licence;

        /// <summary>
        /// This identifies the various settings sections that can be accessed via the 
        /// appbar - settings window.  The names here are used to identify the panel that
        /// is required to display (they match the panel names in the xaml file).  Matching this 
        /// to the dictionary in SettingsControl will display the appropriate section to the user.
        /// </summary>
        public class SectionNames
        {
            /// <summary>
            /// InitialiseWindowAtCorrectSection lowercases its input before comparing it with these
            /// constants, so they must stay lowercase or they will never match.
            /// </summary>
            public const string AboutSettingsSection = "about";
            public const string ScreenMaskingSettingsSection = "screenmasking";
            public const string TalkAndTypeSettingsSection = "talk&type";
        }

        
        public SettingsWindow(string windowTitle)
        {
            InitializeComponent();
            // Default section, so ShowLessLink_Click and clearing the search have a button to
            // return to even if nothing is clicked.
            lastSettingsSectionSelected = GeneralMenuButton;
            DataContext = ApplicationSettings.Instance;

            // Registers this window as the Settings control's ISettingSectionToggle, so that
            // control can call SetSectionVisibility on it.
            Settings.SettingSectionToggle = this;

            RWLicence licence = new RWLicence();
            licence.Load();            

            _licence = licence;
            // The homophone section is allowed when any one of three licence conditions holds.
            // Otherwise homophoneSectionIsAllowed stays false, and HideShowMenuItems also keeps
            // the button collapsed.
            if (_licence.Market == MarketPlace.RainbowResource_OnPrem || _licence.CultureIndicator == Culture.Nordic || _licence.CultureIndicator == Culture.Swedish_Finland)
            {                
                HomophoneMenuButton.Visibility = Visibility.Visible;                
                homophoneSectionIsAllowed= true;
            }

            // Lockdown takes priority over exam mode: lockdown opens the screen-mask section,
            // while exam mode alone opens speech. Both open their section first and then apply the
            // exam menu rules. The normal language and market rules are skipped in these modes.
            if (ApplicationSettings.Instance.AppBar.ExamMode || ApplicationSettings.Instance.AppBar.LockDownMode)
            {
                if (ApplicationSettings.Instance.AppBar.LockDownMode)
                {
                    HandleSettingsSectionButtonClick(ScreenMaskMenuButton);
                    this.HideShowExamMenuItems(true, Licence.GetInstance().LocaleFromLocaleFolder);
                }
                else
                {
                    HandleSettingsSectionButtonClick(SpeechMenuButton);
                    this.HideShowExamMenuItems(true, Licence.GetInstance().LocaleFromLocaleFolder);
                }
            }
            else
            {
                HideShowMenuItems();
            }
            // Menu rules depend on the current language, so they are run again whenever the
            // culture changes.
            CommonControls.Resources.Instance.CultureChanged += Instance_CultureChanged;

        }
        private void Instance_CultureChanged(object sender, EventArgs e)
        {
            // Outside exam and lockdown only, so a culture change cannot re-show buttons that
            // HideShowExamMenuItems collapsed.
            if (!ApplicationSettings.Instance.AppBar.ExamMode && !ApplicationSettings.Instance.AppBar.LockDownMode)
            {
                HideShowMenuItems();
            }
        }

        /// <summary>
        /// Order matters here. The language step shows or hides each feature button. The spelling
        /// step then overrides SpellingMenuButton with a stricter test. The market step runs last
        /// and collapses talk-and-type buttons the language step may have made visible; running it
        /// earlier would let the language step re-show them.
        /// </summary>
        private void HideShowMenuItems()
        {
            ApplyLanguageRestrictionsToMenuItems();
            ApplySpellingVisibility();
            ApplyMarketSpecificVisibility();
        }

        /// <summary>
        /// Applies language restrictions to menu items.
        /// </summary>
        private void ApplyLanguageRestrictionsToMenuItems()
        {
            string currentLanguage = ApplicationSettings.Instance.AppBar.Language;
            LanguageRestriction restrictions = LanguageRestriction.GetInstance();

            SetMenuItemVisibility(SpellingMenuButton, restrictions, "spell", currentLanguage);
            SetMenuItemVisibility(DictionaryMenuButton, restrictions, "dictionary", currentLanguage);
            SetMenuItemVisibility(ScanningMenuButton, restrictions, "scan", currentLanguage);
            SetMenuItemVisibility(ScreenshotReaderMenuButton, restrictions, "screenshotreader_", currentLanguage);
            SetMenuItemVisibility(StudySkillsMenuButton, restrictions, "studyyellow", currentLanguage);
            SetMenuItemVisibility(TranslationMenuButton, restrictions, "translator", currentLanguage);
            SetMenuItemVisibility(VocabularyMenuButton, restrictions, "vocabulary list", currentLanguage);
            SetMenuItemVisibility(VoiceNoteMenuButton, restrictions, "voicenote", currentLanguage);
            SetMenuItemVisibility(TalkAndTypeMenuButton, restrictions, "talkandtype", currentLanguage);
            SetMenuItemVisibility(TalkAndTypeDictationMenuButton, restrictions, "talkandtypedictation", currentLanguage);

            // The homophone button needs both an unrestricted language and the licence flag. With
            // the flag false it is always collapsed, whatever the language.
            bool isHomophoneVisible = !restrictions.IsFeatureLanguageRestricted("homophones", currentLanguage);
            HomophoneMenuButton.Visibility = (isHomophoneVisible && homophoneSectionIsAllowed) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Applies spelling menu item visibility.
        /// </summary>
        private void ApplySpellingVisibility()
        {
            string currentLanguage = ApplicationSettings.Instance.AppBar.Language;
            LanguageRestriction restrictions = LanguageRestriction.GetInstance();

            // Spelling is visible only when neither "spell" nor "checkit" is restricted and exam
            // mode is off. For example, a language that restricts "checkit" but not "spell" gets
            // the button from the language step and loses it here.
            bool isSpellingVisible =
               !(restrictions.IsFeatureLanguageRestricted("spell", currentLanguage)
                || restrictions.IsFeatureLanguageRestricted("checkit", currentLanguage))
               && !ApplicationSettings.Instance.AppBar.ExamMode;

            SpellingMenuButton.Visibility = isSpellingVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Applies market specific visibility to menu items.
        /// </summary>
        private void ApplyMarketSpecificVisibility()
        {
            // International markets keep only the dictation variant of talk-and-type, leaving it
            // as the language step set it. Other markets always collapse the dictation button and
            // keep the standard one, unless the Nordic rule below applies.
            if (ApplicationSettings.Instance.AppBar.Market==AppBarSettings.Marketplace.International)
            {
                TalkAndTypeMenuButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                TalkAndTypeDictationMenuButton.Visibility = Visibility.Collapsed;

                // Example: language "nb-NO" on an OS build of 22631 gives true and true, so both
                // talk-and-type buttons end up collapsed. On build 19045 the standard button keeps
                // its language-step visibility.
                if(IsNordicLanguage(ApplicationSettings.Instance.AppBar.Language) && Environment.OSVersion.Version.Build >= 22621)
                {
                    TalkAndTypeMenuButton.Visibility = Visibility.Collapsed;
                }
            }
           
        }

        /// <summary>
        /// Sets the visibility of a menu item based on restrictions.
        /// </summary>
        private static void SetMenuItemVisibility(UIElement menuItem, LanguageRestriction restrictions, string feature, string language)
        {
            // Restricted means collapsed. The button's previous state is ignored, so calling this
            // again fully re-derives the result.
            menuItem.Visibility = restrictions.IsFeatureLanguageRestricted(feature, language)
                ? Visibility.Collapsed
                : Visibility.Visible;
        }

        private static bool IsNordicLanguage(string language)
        {
            // Exact, case-sensitive matches on four culture names. For example, "sv-se" or "sv-FI"
            // returns false.
            return language == "sv-SE" || language == "da-DK" || language == "nb-NO" || language == "nn-NO";
        }

        /// <summary>
        /// With examMode true, almost every section button is collapsed. General stays only for the
        /// UK locale, and Speech is collapsed only in lockdown. Screen mask follows the first
        /// FeatureItem whose sUIName is "ToolbarScreenMasking"; the loop returns on that match, and
        /// if no item matches, the screen-mask button keeps its previous visibility. With examMode
        /// false, the buttons are made visible again.
        /// </summary>
        public void HideShowExamMenuItems(bool examMode, Locale locale)
        {
            if (examMode)
            {
                this.SpellingMenuButton.Visibility = System.Windows.Visibility.Collapsed;
                this.PredictionMenuButton.Visibility = System.Windows.Visibility.Collapsed;
                if(locale!= Locale.UK)
                {
                    this.GeneralMenuButton.Visibility = System.Windows.Visibility.Collapsed;
                }
                this.DictionaryMenuButton.Visibility = System.Windows.Visibility.Collapsed;
                this.ScanningMenuButton.Visibility = System.Windows.Visibility.Collapsed;
                this.ScreenshotReaderMenuButton.Visibility = System.Windows.Visibility.Collapsed;
                this.HomophoneMenuButton.Visibility = System.Windows.Visibility.Collapsed;
                           

                this.StudySkillsMenuButton.Visibility = System.Windows.Visibility.Collapsed;
                this.TranslationMenuButton.Visibility = System.Windows.Visibility.Collapsed;
                this.VocabularyMenuButton.Visibility = System.Windows.Visibility.Collapsed;
                this.VoiceNoteMenuButton.Visibility = System.Windows.Visibility.Collapsed;                
                this.AboutMenuButton.Visibility = System.Windows.Visibility.Collapsed;
                this.TalkAndTypeDictationMenuButton.Visibility = System.Windows.Visibility.Collapsed;
                this.TalkAndTypeMenuButton.Visibility = System.Windows.Visibility.Collapsed;
                if (ApplicationSettings.Instance.AppBar.LockDownMode)
                {
                    this.SpeechMenuButton.Visibility = System.Windows.Visibility.Collapsed;
                }
                foreach (FeatureItem item in ApplicationSettings.Instance.AppBar.FeatureItems)
                {
                    // Only the first matching item counts, because both branches return straight
                    // away.
                    if (item.sUIName == "ToolbarScreenMasking")
                    {
                        if (item.sStatus == true)
                        {
                            this.ScreenMaskMenuButton.Visibility = System.Windows.Visibility.Visible;
                            return;
                        }
                        else
                        {
                            this.ScreenMaskMenuButton.Visibility = System.Windows.Visibility.Collapsed;
                            return;
                        }
                    }
                }
            }
            else
            {
                this.SpellingMenuButton.Visibility = System.Windows.Visibility.Visible;
                this.PredictionMenuButton.Visibility = System.Windows.Visibility.Visible;
                this.GeneralMenuButton.Visibility = System.Windows.Visibility.Visible;
                this.DictionaryMenuButton.Visibility = System.Windows.Visibility.Visible;
                this.ScanningMenuButton.Visibility = System.Windows.Visibility.Visible;
                this.ScreenshotReaderMenuButton.Visibility = System.Windows.Visibility.Visible;


                // The homophone button is only ever shown here, never collapsed, so when the
                // licence disallows it, it keeps whatever visibility it already had.
                if(homophoneSectionIsAllowed)
                {
                    this.HomophoneMenuButton.Visibility = System.Windows.Visibility.Visible;
                }
                
                
                this.ScreenMaskMenuButton.Visibility = System.Windows.Visibility.Visible;
                this.StudySkillsMenuButton.Visibility = System.Windows.Visibility.Visible;
                this.TranslationMenuButton.Visibility = System.Windows.Visibility.Visible;
                this.VocabularyMenuButton.Visibility = System.Windows.Visibility.Visible;
                this.VoiceNoteMenuButton.Visibility = System.Windows.Visibility.Visible;
                this.AboutMenuButton.Visibility = System.Windows.Visibility.Visible;
                this.SpeechMenuButton.Visibility = System.Windows.Visibility.Visible;
                // Only the market's own talk-and-type variant is made visible. The other variant
                // is left as it was, in line with ApplyMarketSpecificVisibility.
                if(ApplicationSettings.Instance.AppBar.Market==AppBarSettings.Marketplace.International)
                {
                    this.TalkAndTypeDictationMenuButton.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.TalkAndTypeMenuButton.Visibility = System.Windows.Visibility.Visible;
                }

            }
           

        }

        /// <summary>
        /// Opens the window straight at a named section. This constructor applies the default
        /// Window style, loads no licence (so homophoneSectionIsAllowed stays false), does not
        /// register the section toggle, and runs no visibility rules. DataContext is set after the
        /// section is opened.
        /// </summary>
        public SettingsWindow(string windowTitle, string button)
        {
            InitializeComponent();
            this.Style = (System.Windows.Style)this.FindResource(typeof(System.Windows.Window));
            InitialiseWindowAtCorrectSection(button);
            DataContext = ApplicationSettings.Instance;
            
        }

        private void InitialiseWindowAtCorrectSection(string settingsSection)
        {

            // Matching ignores case, so "About" and "ABOUT" both open the about section.
            // settingsSection must not be null, because ToLower is called on it.
            switch (settingsSection.ToLower())
            {
                case SectionNames.AboutSettingsSection:
                    lastSettingsSectionSelected = AboutMenuButton;
                    break;
                case SectionNames.ScreenMaskingSettingsSection:
                    lastSettingsSectionSelected = ScreenMaskMenuButton;
                    break;
                // Picks the talk-and-type button that the market leaves visible: the dictation
                // button for International, the standard button otherwise.
                case SectionNames.TalkAndTypeSettingsSection:
                    if (ApplicationSettings.Instance.AppBar.Market==AppBarSettings.Marketplace.International)
                    {
                        lastSettingsSectionSelected = TalkAndTypeDictationMenuButton;
                    }
                    else
                    {
                        lastSettingsSectionSelected = TalkAndTypeMenuButton;
                    }
                    break;
                // Any unknown name, including an empty string, falls back to the General section.
                default:
                    lastSettingsSectionSelected = GeneralMenuButton;
                    break;
            }

            // Admin mode is left before switching sections, the same way a menu click does.
            if (Settings.AdminMode)
            {
                Settings.DisableAdminMode();
            }
            HandleSettingsSectionButtonClick(lastSettingsSectionSelected);
        }

        /// <summary>
        /// Show the window at the specified settings (typically specified via QA/available as URL parameters)
        /// </summary>
        /// <param name="settingsSection"></param>
        public void ShowWindowAtSpecifiedSettingsSection(string settingsSection)
        {
            InitialiseWindowAtCorrectSection(settingsSection);            
            this.ShowWindow()
;        }

        #region UI Events

        /// <summary>
        /// This method is called to handle the click event on any of the buttons 
        /// along the left hand side of the window.
        /// </summary>
        /// <param name="sender">The sender of this event</param>
        /// <param name="e">The routed event args</param>
        private void SectionButtonClick(object sender, RoutedEventArgs e)
        {
            // The cast means this handler may only be attached to Buttons. Remembering the button
            // lets clearing the search or ShowLessLink_Click return to it.
            Button clickedButton = (Button)sender;
            lastSettingsSectionSelected = clickedButton;
            if (Settings.AdminMode)
            {
                Settings.DisableAdminMode();
            }
            HandleSettingsSectionButtonClick(clickedButton);
        }

        /// <summary>
        /// This method will handle the mouse click event on the buttons down the left
        /// side of the appbar/settings window.  It delegates down the settings
        /// panel display and highighting methods
        /// </summary>
        /// <param name="button">The button that has been clicked</param>
        private void HandleSettingsSectionButtonClick(Button button)
        {
            // The section is shown first and the button highlighted second. The highlight still
            // happens if showing the section failed, because DisplayRequiredSettingsSection
            // catches its own exceptions.
            DisplayRequiredSettingsSection(button);
            HighlightClickedMenuButton(button);
        }

        /// <summary>
        /// Handles the click events from the buttons to the left of the window.  It
        /// takes the string value of the clicked buttons tag and passes this on to
        /// the settings control to process.
        /// </summary>
        /// <param name="clickedButton">The click button (left hand column of window) that
        /// has been clicked</param>
        private void DisplayRequiredSettingsSection(Button clickedButton)
        {
            try
            {
                //We use the clicked button's tag as the key for the dictionary of controls
                //Each element in the dictionary is a panel that requires its visibility toggling
                //So in terms of the structure here, each user control (panel) is a key. When a 
                //button is clicked, it highlights the panel (we do a lookup on the dictionary of panels
                //and set the visibility to visible).
                string requiredKey = clickedButton.Tag.ToString();
                this.Settings.ShowSettingSection(requiredKey);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Handles the task of highlighting the last clicked button so users can identify this
        /// </summary>
        /// <param name="clickedButton">The button that needs to be highlighted</param>
        private void HighlightClickedMenuButton(Button clickedButton)
        {
            // All sixteen section buttons are reset to the unselected style before the clicked one
            // is restyled. A button missing from this list would keep the selected look after
            // another section is picked.
            GeneralMenuButton.Style = (Style)Application.Current.Resources["SettingSectionButtonStyle"];
            SpeechMenuButton.Style = (Style)Application.Current.Resources["SettingSectionButtonStyle"];
            TalkAndTypeDictationMenuButton.Style = (Style)Application.Current.Resources["SettingSectionButtonStyle"];
            TalkAndTypeMenuButton.Style = (Style)Application.Current.Resources["SettingSectionButtonStyle"];
            DictionaryMenuButton.Style = (Style)Application.Current.Resources["SettingSectionButtonStyle"];
            PredictionMenuButton.Style = (Style)Application.Current.Resources["SettingSectionButtonStyle"];
            VoiceNoteMenuButton.Style = (Style)Application.Current.Resources["SettingSectionButtonStyle"];
            ScreenshotReaderMenuButton.Style = (Style)Application.Current.Resources["SettingSectionButtonStyle"];
            ScanningMenuButton.Style = (Style)Application.Current.Resources["SettingSectionButtonStyle"];
            StudySkillsMenuButton.Style = (Style)Application.Current.Resources["SettingSectionButtonStyle"];
            VocabularyMenuButton.Style = (Style)Application.Current.Resources["SettingSectionButtonStyle"];
            AboutMenuButton.Style = (Style)Application.Current.Resources["SettingSectionButtonStyle"];
            SpellingMenuButton.Style = (Style)Application.Current.Resources["SettingSectionButtonStyle"];
            ScreenMaskMenuButton.Style = (Style)Application.Current.Resources["SettingSectionButtonStyle"];
            TranslationMenuButton.Style = (Style)Application.Current.Resources["SettingSectionButtonStyle"];
            HomophoneMenuButton.Style = (Style)Application.Current.Resources["SettingSectionButtonStyle"];
           
            clickedButton.Style = (Style)Application.Current.Resources["SettingSectionSelectedButtonStyle"];

        }
        #endregion UI Events

       
        private void SearchBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            
        }

        /// <summary>
        /// Prompts for admin access and returns true only when a password dialog succeeds. If
        /// Setup.ini exists and is not a shared-user setup, the group prompt runs, and on success
        /// exam users are also pre-populated. In every other case the stored AppBar.SettingsWindow
        /// value is decrypted and passed to ShowPassword. Any exception, for example from
        /// decryption, is traced and gives false.
        /// </summary>
        public bool AdminSettingsEnabled()
        {
            bool adminStatusEnabled = false;
            string value = string.Empty;

            try
            {
                // The path is built by string concatenation with a trailing separator, so
                // "Setup.ini" is appended directly after it.
                string dataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Jalnetro\\ReadAndWrite\\";
                if (File.Exists(dataPath + "Setup.ini"))
                {
                    if (!IsSharedUserSetup(dataPath + "Setup.ini"))
                    {
                        GroupMode = true;
                        if (Settings.ShowAdminPassword(GroupMode))
                        {
                            Settings.EnableAdminMode();
                            Settings.PrePopulateExamUsers();
                            adminStatusEnabled = true;
                        }
                    }
                    else
                    {
                        value = ApplicationSettings.Instance.AppBar.SettingsWindow;
                        if (Settings.ShowPassword(Encryption.Decrypt(value, SettingsControl.EncryptionKey)))
                        {
                            Settings.EnableAdminMode();
                            adminStatusEnabled = true;
                        }
                    }
                }
                else
                {
                    value = ApplicationSettings.Instance.AppBar.SettingsWindow;
                    if (Settings.ShowPassword(Encryption.Decrypt(value, SettingsControl.EncryptionKey)))
                    {
                        Settings.EnableAdminMode();
                        adminStatusEnabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method:" + ex.Message);
            }
            return adminStatusEnabled;
        }

        /// <summary>
        /// Win32 INI reader. It copies at most size characters of the value into retVal and uses
        /// def when the key is missing.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// Treats the setup as shared when the ADMIN/UserFolderPath value in the INI lies inside
        /// the common application data folder. For example, with that folder at C:\ProgramData, the
        /// value "C:\ProgramData\X\Users\" has its trailing backslash removed and contains the
        /// folder, giving true. Values longer than 254 characters are cut off by the 255-character
        /// buffer. The Contains test is case-sensitive.
        /// </summary>
        private bool IsSharedUserSetup(string filePath)
        {
            StringBuilder sb = new StringBuilder(255);
            string UserFolderPath = string.Empty;
            bool isSharedUserSetup = false;

            try
            {
                GetPrivateProfileString("ADMIN", "UserFolderPath", "", sb, 255, filePath);
                UserFolderPath = sb.ToString().Trim();
                // Removes one trailing backslash. With an empty value, both sides equal -1, so
                // Substring throws; the catch then leaves the result false, the same as for a
                // folder outside the shared location.
                if (UserFolderPath.LastIndexOf("\\") == UserFolderPath.Length - 1)
                {
                    UserFolderPath = UserFolderPath.Substring(0, UserFolderPath.Length - 1);
                }

                if (UserFolderPath.Contains(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)))
                {
                    isSharedUserSetup = true;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in method: " + ex.Message);
            }
            return isSharedUserSetup;
        }

        /// <summary>
        /// Runs on every keystroke. Typing "AdminSettings" in any case, outside lockdown, starts
        /// the admin flow. If Setup.ini exists and the password succeeds, admin mode is enabled and
        /// the schedule and date-range displays are refreshed. A failed prompt falls through to the
        /// normal search handling below. Without Setup.ini, the method returns after
        /// AdminSettingsEnabled whatever the result. Any other text leaves admin mode and, outside
        /// exam and lockdown, either searches or returns to the last section.
        /// </summary>
        private void SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox value = (TextBox)sender;
            if (string.Compare(value.Text, "AdminSettings", true) == 0 && !ApplicationSettings.Instance.AppBar.LockDownMode)
            {
                Analytics.Analytics.Send("Admin Settings Accessed - " + Analytics.Analytics.EventAction.Search.ToString());

                string dataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Jalnetro\\ReadAndWrite\\";
                if (File.Exists(dataPath + "Setup.ini"))
                {
                    if (!IsSharedUserSetup(dataPath + "Setup.ini"))
                    {
                        GroupMode = true;
                    }
                    // With an existing Setup.ini this always uses ShowAdminPassword, so a shared
                    // setup also gets this prompt, with GroupMode false unless an earlier call set
                    // it.
                    if (Settings.ShowAdminPassword(GroupMode))
                    {
                        Settings.EnableAdminMode();
                        Settings.PrePopulateExamUsers();
                        Settings.SetTurnOffClearScheduleButtonVisibility();
                        Settings.SetDateRangeDisplay();
                        return;
                    }
                }
                else
                {
                    AdminSettingsEnabled();
                    Settings.SetTurnOffClearScheduleButtonVisibility();
                    return;
                }
            }

            // Any search text other than the keyword ends admin mode, so editing the word after
            // unlocking locks the settings again.
            if (Settings.AdminMode)
            {
                Settings.DisableAdminMode();
            }

            if (!ApplicationSettings.Instance.AppBar.ExamMode && !ApplicationSettings.Instance.AppBar.LockDownMode)
            {
                // Clearing the box reopens the last selected section instead of leaving the search
                // results on screen.
                if (string.IsNullOrEmpty(value.Text))
                {
                    HandleSettingsSectionButtonClick(lastSettingsSectionSelected);
                }
                else
                {
                    Settings.DoSettingSearch(value.Text);
                }
            }
        }

        private void SearchBox_FocusableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            
        }

        private void SearchBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only non-empty text is sent to analytics when the box loses focus, with the full
            // search text attached.
            if (!string.IsNullOrEmpty(((TextBox)e.Source).Text))
            {
                Analytics.Analytics.Send("Search Text - " + Analytics.Analytics.EventAction.Search.ToString() + " - " + ((TextBox)e.Source).Text);
            }
        }

        private void appBarSettings_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Logs each key that reaches the window before its controls handle it.
            Trace.WriteLine("Access Key Pressed:" + e.Key.ToString());
        }

        private void ShowMoreLink_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            
        }

        private void ShowAllMenuButtons()
        {
            

        }

        private void ShowLessLink_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // If the remembered section's button is no longer visible, the window falls back to
            // General, so the highlighted button is always one the user can see.
            if (!lastSettingsSectionSelected.IsVisible)
            {
                lastSettingsSectionSelected = GeneralMenuButton;
                HandleSettingsSectionButtonClick(GeneralMenuButton);
            }
        }

        /// <summary>
        /// Part of ISettingSectionToggle. Only the exact name "Screen Masking" is handled; any
        /// other name is traced and otherwise ignored.
        /// </summary>
        public void SetSectionVisibility(string sectionName, bool visible)
        {
            Trace.WriteLine("Setting visibility for section - "+sectionName);
            switch (sectionName)
            {
                case "Screen Masking":
                    ScreenMaskMenuButton.Visibility = visible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    break;


            }
        }

        private void AppBarSettings_Closing(object sender, CancelEventArgs e)
        {
           
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The command is traced as Escape. It closes the colour picker popups of all five
            // screen-mask colour settings, so none stays open.
            Trace.WriteLine("Escape was pressed");
            Settings.ScreenMaskSettings.ChangePageColourSettings.CloseColourPickerPopup();
            Settings.ScreenMaskSettings.TintScreenSettings.CloseColourPickerPopup();
            Settings.ScreenMaskSettings.TintTypingLineSettings.CloseColourPickerPopup();
            Settings.ScreenMaskSettings.UnderlineCursorSettings.CloseColourPickerPopup();
            Settings.ScreenMaskSettings.UnderlineTypingLineSettings.CloseColourPickerPopup();
        }
    }
}
