/*
 * Backs the toolbar settings page with properties bound to IToolbarSettings, plus visibility flags
 * for optional controls. The constructor subscribes to the settings' PropertyChanged, so outside
 * changes to UseWorkplaceTheme are re-announced, and to CultureChanged, after which the icon-size,
 * icon-style and bibliography lists are rebuilt. It also applies a configuration switch that can
 * block launch on startup. Visibility that depends on the licence is set separately by
 * ShowLicenseDependantControls, which reads the activation file. LaunchLockDownMode asks for
 * confirmation and then either shows a premium-only message or updates the toolbar for lock-down.
 */
using RW8;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using Licensing = Jalnetro.ReadAndWrite.Licensing;
using System.Configuration;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using CommonControls;
using Jalnetro_Presentation_Services.Common_Dialogs;
using System.Windows.Forms;
using Jalnetro.ReadAndWrite.UI;

namespace Jalnetro.AppBar.Wpf.Settings.ViewModels
{
    public class ToolbarSettingsViewModel : ObservableObject
    {
        private readonly IToolbarSettings _toolbarSettings;
        private readonly IResources _resources;
        /// <summary>
        /// The workplace-toolbar and locked-browser controls start hidden and are turned on only by
        /// ShowLicenseDependantControls; the new-toolbar and launch-on-startup options start
        /// visible.
        /// </summary>
        private bool _ShowWorkplaceToolbar = false;
        private bool _ShowLockedBrowserMode = false;
        private bool _ShowNewToolbarOption = true;
        private bool _ShowLaunchOnStartup = true;

        public ToolbarSettingsViewModel(IToolbarSettings toolbarSettings, IResources resources)
        {
            _toolbarSettings = toolbarSettings;
            _toolbarSettings.PropertyChanged += _toolbarSettings_PropertyChanged;
            _resources = resources;
            _resources.CultureChanged += Resources_CultureChanged;

            PopulateIconSizes();
            PopulateIconStyles();
            PopulateBibliographyOptions();
            // This runs during construction, so creating the view model can already edit the
            // registry and application settings when the block switch is on.
            ShowLaunchOnStartupControls();
        }

        private void _toolbarSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Passes the settings' own value back through the setter, which writes nothing when it
            // is unchanged but always raises UseWorkplaceTheme, so bindings refresh.
            if (e.PropertyName == "UseWorkplaceTheme")
                UseWorkplaceTheme = _toolbarSettings.UseWorkplaceTheme;
        }

        private void ShowLaunchOnStartupControls()
        {
            string value = ConfigurationManager.AppSettings["BlockLaunchOnStartup"];
            // Only the exact string "1" blocks; a missing key, "0" or "true" leaves the option
            // visible and the registry untouched.
            if (!String.IsNullOrEmpty(value) && value == "1")
            {
                using (RegistryKey key =
                        Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
                {
                    // The null-conditional call skips a missing Run key, and the false argument
                    // makes DeleteValue silent when the "Read&Write" value is already absent.
                    key?.DeleteValue("Read&Write", false);
                }
                // Besides removing the registry entry, the startup setting is turned off and the
                // option is hidden, so it cannot be turned back on from this page.
                ApplicationSettings.Instance.AppBar.RunOnStartUp = false;
                ShowLaunchOnStartup = false;
            }
        }
        public void ShowLicenseDependantControls()
        {
            // Without an activation file none of the flags are touched, so they keep their
            // defaults or earlier values; this method only ever sets flags to true.
            if (System.IO.File.Exists(Licensing.Licence.ActivationFilePath))
            {
                Licensing.RWLicence RWLic = new Licensing.RWLicence();
                RWLic.Load();
                // The inner if belongs to this condition alone: for the Microsoft marketplace, a
                // workplace theme that is on (null counts as off) is switched off when the
                // new-toolbar option is hidden.
                if (RWLic.Market == Licensing.MarketPlace.Microsoft)
                    if (UseWorkplaceTheme.GetValueOrDefault(false)
                        && !ShowNewToolbarOption)
                        UseWorkplaceTheme = false;
                // DateTime.Compare is positive when the first date is later, so the workplace
                // toolbar is shown only for a Sugar licence created before the workplace release
                // date.
                if (RWLic.Market == Licensing.MarketPlace.Microsoft
                    && RWLic.LicenceType == Licensing.LicenceType.Sugar
                    && DateTime.Compare(Licensing.Activation.GetWorkplaceReleaseDate(), RWLic.SugarLicenseCreationDate) > 0)
                {
                    ShowWorkplaceToolbar = true;
                }
                if (RWLic.Market == Licensing.MarketPlace.LockedBrowserMode)
                {
                    ShowLockedBrowserMode = true;
                }
            }
        }

        private void Resources_CultureChanged(object sender, EventArgs e)
        {
            PopulateIconSizes();
            PopulateIconStyles();
            PopulateBibliographyOptions();

            // The selected-item properties are raised after all three lists are refilled, so each
            // getter can find the pair with the new label in the rebuilt list.
            RaisePropertyChangedEvent("CurrentIconSize");
            RaisePropertyChangedEvent("CurrentIconStyle");
            RaisePropertyChangedEvent("Bibliography");
        }

        private readonly ObservableCollection<KeyValuePair<string, string>> iconSizes = new ObservableCollection<KeyValuePair<string, string>>();
        private readonly ObservableCollection<KeyValuePair<string, string>> iconStyles = new ObservableCollection<KeyValuePair<string, string>>();
        private readonly ObservableCollection<KeyValuePair<AppBarSettings.BibliographyFormat, string>> bibliographyList = new ObservableCollection<KeyValuePair<AppBarSettings.BibliographyFormat, string>>();

        private void PopulateIconSizes()
        {
            iconSizes.Clear();

            // The resource key is the fixed prefix plus the size name, so a size named Large looks
            // up "SettingsToolbarButtonSizeLarge"; the order follows AllIconSizes.
            foreach (string size in _toolbarSettings.AllIconSizes)
                iconSizes.Add(new KeyValuePair<string, string>(size, _resources.GetLocalizedValue("SettingsToolbarButtonSize" + size)));
        }

        private void PopulateIconStyles()
        {
            iconStyles.Clear();

            foreach (string style in _toolbarSettings.AllIconSets)
                iconStyles.Add(new KeyValuePair<string, string>(style, _resources.GetLocalizedValue("SettingsToolbarButtonStyle" + style)));
        }

        private void PopulateBibliographyOptions()
        {
            bibliographyList.Clear();
            // bibAPA is added first, so it becomes the fallback selection when the stored format
            // matches no entry.
            bibliographyList.Add(new KeyValuePair<AppBarSettings.BibliographyFormat, string>(AppBarSettings.BibliographyFormat.bibAPA, _resources.GetLocalizedValue("SettingsHighlightsBibliographyAPA")));
            bibliographyList.Add(new KeyValuePair<AppBarSettings.BibliographyFormat, string>(AppBarSettings.BibliographyFormat.bibChicago, _resources.GetLocalizedValue("SettingsHighlightsBibliographyChicago")));
            bibliographyList.Add(new KeyValuePair<AppBarSettings.BibliographyFormat, string>(AppBarSettings.BibliographyFormat.bibHarvard, _resources.GetLocalizedValue("SettingsHighlightsBibliographyHarvard")));
            bibliographyList.Add(new KeyValuePair<AppBarSettings.BibliographyFormat, string>(AppBarSettings.BibliographyFormat.bibMLA, _resources.GetLocalizedValue("SettingsHighlightsBibliographyMLA")));
            bibliographyList.Add(new KeyValuePair<AppBarSettings.BibliographyFormat, string>(AppBarSettings.BibliographyFormat.bibNone, _resources.GetLocalizedValue("SettingsHighlightsBibliographyNone")));
        }
        public string ToolbarBackgroundColor
        {
            get
            {
                return _toolbarSettings.optToolbarBackColour;
            }
            set
            {
                if (_toolbarSettings.optToolbarBackColour != value)
                {
                    _toolbarSettings.optToolbarBackColour = value;
                    RaisePropertyChangedEvent("ToolbarBackgroundColor");
                    // The analytics event fires only on a real change and is sent the value just
                    // stored.
                    SettingsAnalytics.SendToolbarToolbarColourChanged(_toolbarSettings.optToolbarBackColour);
                }
            }
        }

        public string ToolbarTheme
        {
            get
            {
                return _toolbarSettings.WorkplaceTheme;
            }

            set
            {
                if (_toolbarSettings.WorkplaceTheme != value)
                {
                    // In high-contrast mode the change is dropped without writing or raising any
                    // event.
                    if (SystemInformation.HighContrast)
                    {
                        return;
                    }
                    _toolbarSettings.WorkplaceTheme = value;
                    RaisePropertyChangedEvent("ToolbarTheme");
                }
            }
        }

        public ObservableCollection<KeyValuePair<AppBarSettings.BibliographyFormat, string>> Bibliographies
        {
            get
            {
                return bibliographyList;
            }
        }

        public KeyValuePair<AppBarSettings.BibliographyFormat, string> Bibliography
        {
            get
            {
                // The stored format is matched against the list keys; with no match the first
                // entry, APA, is returned, and an empty list would make ElementAt(0) throw.
                AppBarSettings.BibliographyFormat bibFmt = _toolbarSettings.Bibliography;
                KeyValuePair<AppBarSettings.BibliographyFormat, string> bibForm = Bibliographies.ElementAt(0);
                foreach (KeyValuePair<AppBarSettings.BibliographyFormat, string> bibFormat in Bibliographies)
                {
                    if (bibFormat.Key == bibFmt)
                    {
                        bibForm = bibFormat;
                        break;
                    }
                }
                return bibForm;
            }
            set
            {
                if (_toolbarSettings.Bibliography != value.Key)
                {
                    _toolbarSettings.Bibliography = value.Key;
                    RaisePropertyChangedEvent("Bibliography");
                }
            }
        }

        public ObservableCollection<KeyValuePair<string, string>> IconStyles
        {
            get
            {
                return iconStyles;
            }
        }

        public KeyValuePair<string, string> CurrentIconStyle
        {
            get
            {
                // The key match is an ordinal, case-sensitive string comparison; with no match the
                // first entry of IconStyles is returned.
                string iconSet = _toolbarSettings.ToolbarIconSet;
                KeyValuePair<string, string> iconMode = IconStyles.ElementAt(0);
                foreach (KeyValuePair<string, string> iconStyle in IconStyles)
                {
                    if (iconStyle.Key == iconSet)
                    {
                        iconMode = iconStyle;
                        break;
                    }
                }
                return iconMode;
            }
            set
            {
                if (_toolbarSettings.ToolbarIconSet != value.Key)
                {
                    _toolbarSettings.ToolbarIconSet = value.Key;
                    RaisePropertyChangedEvent("CurrentIconStyle");
                }
            }
        }

        public ObservableCollection<KeyValuePair<string, string>> IconSizes
        {
            get
            {
                return iconSizes;
            }
        }

        public KeyValuePair<string, string> CurrentIconSize
        {
            get
            {
                // Same lookup as CurrentIconStyle, but against IconSizes and the stored icon size.
                string iconSize = _toolbarSettings.ToolbarIconSize;
                KeyValuePair<string, string> iconMode = IconSizes.ElementAt(0);
                foreach (KeyValuePair<string, string> iconStyle in IconSizes)
                {
                    if (iconStyle.Key == iconSize)
                    {
                        iconMode = iconStyle;
                        break;
                    }
                }
                return iconMode;
            }
            set
            {
                if (_toolbarSettings.ToolbarIconSize != value.Key)
                {
                    _toolbarSettings.ToolbarIconSize = value.Key;
                    RaisePropertyChangedEvent("CurrentIconSize");
                }
            }
        }

        public bool? ShowText
        {
            get
            {
                return _toolbarSettings.ShowText;
            }
            set
            {
                // A null from a three-state binding is stored as false, and the change event is
                // raised on every assignment, even when nothing changed.
                if (value.HasValue)
                {
                    _toolbarSettings.ShowText = (bool)value;
                } else
                {
                    _toolbarSettings.ShowText = false;
                }
                RaisePropertyChangedEvent("ShowText");
            }
        }

        public Boolean ShowWorkplaceToolbar
        {
            get { return _ShowWorkplaceToolbar; }
            set
            {
                _ShowWorkplaceToolbar = value;
                RaisePropertyChangedEvent("ShowWorkplaceToolbar");
            }
        }

        public Boolean ShowLaunchOnStartup
        {
            get { return _ShowLaunchOnStartup; }
            set
            {
                _ShowLaunchOnStartup = value;
                RaisePropertyChangedEvent("ShowLaunchOnStartup");
            }
        }

        public Boolean ShowLockedBrowserMode
        {
            get { return _ShowLockedBrowserMode; }
            set
            {
                _ShowLockedBrowserMode = value;
                RaisePropertyChangedEvent("ShowLockedBrowserMode");
            }
        }

        /// <summary>
        /// The new-toolbar choice is mirrored into UseWorkplaceTheme first, so that event is raised
        /// before NewToolbarOption is written and ShowNewToolbarOption is announced.
        /// </summary>
        public bool ShowNewToolbarOption
        {
            get
            {
                return _ShowNewToolbarOption;
            }
            set
            {
                _ShowNewToolbarOption = value;
                if (_ShowNewToolbarOption)
                {
                    UseWorkplaceTheme = true;
                }
                else
                {
                    UseWorkplaceTheme = false;
                }

                _toolbarSettings.NewToolbarOption = value;
                RaisePropertyChangedEvent("ShowNewToolbarOption");
            }
        }

        public bool? UseWorkplaceTheme
        {
            get
            {
                return _toolbarSettings.UseWorkplaceTheme;
            }
            set
            {
                // A null is stored as false, and the event is raised on every assignment; if the
                // settings object raises its own change for the write, the
                // _toolbarSettings_PropertyChanged handler calls back in with the same value,
                // which writes nothing, so the echo stops after one round.
                if (value.HasValue)
                {
                    if (_toolbarSettings.UseWorkplaceTheme != (Boolean)value)
                    {
                        _toolbarSettings.UseWorkplaceTheme = (Boolean)value;
                    }
                }
                else
                {
                    _toolbarSettings.UseWorkplaceTheme = false;
                }
                RaisePropertyChangedEvent("UseWorkplaceTheme");
            }
        }

        public bool? RunOnStartUp
        {
            get
            {
                return _toolbarSettings.RunOnStartUp;
            }
            set
            {
                // A null is stored as false; this writes only the toolbar settings' value and does
                // not touch the registry Run key.
                if (value.HasValue)
                {
                    _toolbarSettings.RunOnStartUp = (bool)value;
                }
                else
                {
                    _toolbarSettings.RunOnStartUp = false;
                }
                RaisePropertyChangedEvent("RunOnStartUp");
            }
        }

        public Boolean LockDownMode
        {
            get
            {
                return _toolbarSettings.LockDownMode;
            }
            set
            {
                // The value is written and announced on every assignment without comparing it to
                // the stored value.
                _toolbarSettings.LockDownMode = value;
                RaisePropertyChangedEvent("LockDownMode");
            }
        }

        public void LaunchLockDownMode()
        {
            MessageBoxYesNo yesNo = new MessageBoxYesNo();
            try
            {
                yesNo.MessageText = Resources.Instance.GetLocalizedValue("LockDownMessage");
                yesNo.WindowTitle = ApplicationSettings.Instance.ApplicationTitle;

                // Only a Yes answer continues; any other result leaves the toolbar unchanged.
                if (yesNo.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
                {
                    // Licensing:: is the alias-qualifier form and resolves only through the using
                    // alias, so it names the same target as Licensing. above.
                    Licensing::RWLicence RWLic = new Licensing::RWLicence();
                    RWLic.Load();
                    // A Basic licence gets the premium-only message; every other licence type has
                    // its toolbar buttons updated for lock-down, and the LockDownMode property is
                    // not changed here.
                    if (RWLic.LicenceType == Licensing::LicenceType.Basic)
                    {
                        MessageBoxDialog dialog = new MessageBoxDialog();
                        dialog.MessageText = Resources.Instance.GetLocalizedValue("PremiumFeatureOnly");
                        dialog.WindowTitle = ApplicationSettings.Instance.ApplicationTitle;

                        dialog.ShowDialog();
                    }
                    else
                    {
                        Licensing::Activation.UpdateToolbarButtonsForLockDownMode();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the dialogs or the licence load is only traced with its
                // message and is not rethrown, so the caller sees no failure.
                Trace.WriteLine("Error in method: " + ex.Message);
            }
        }
    }
}
