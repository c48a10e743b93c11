/*
 * Builds and maintains the list of toolbar buttons shown on the features settings page, together
 * with the per-button and advanced-tab view models bound to it. FeaturesSettingsViewModel reads
 * ApplicationSettings.Instance.AppBar.thButtons and drops entries that market, spelling mode,
 * licence or language rules exclude. It wraps each kept entry in a ButtonInfo. Toggling a
 * ButtonInfo's status writes the change back through ButtonUpdateItem and refreshes the toolbar
 * outside exam and lockdown mode; the view model's handler then passes the change to the feature
 * change notifier. The whole list is rebuilt as a new collection when the culture changes, when
 * the workplace theme setting changes, or when exam mode is switched off.
 */
using Jalnetro.ReadAndWrite.Licensing;
using Jalnetro.ReadAndWrite.UI;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using Jalnetro.AppBar.Wpf.Settings;
using CommonControls;

namespace Jalnetro.AppBar.Wpf.Settings.ViewModels
{
    //Featured/Visible Features/Buttons on the toolbar
    public class FeatureInfo : ObservableObject
    {
        private const string FeatureIconPropertyName = "FeatureIcon";
        private const string FeatureNamePropertyName = "FeatureName";
        private const string FeatureUINamePropertyName = "FeatureUIName";
        private const string FeatureIconNamePropertyName = "FeatureIconName";
        private const string FeatureStatusPropertyName = "FeatureStatus";
        private const string SelectedFeaturesHeaderPropertyName = "SelectedFeaturesHeader";

        /// <summary>
        /// Held as object so it can carry any resource or value the view binds. The != check
        /// compares references, so a different instance with equal content still counts as a change
        /// and raises FeatureIcon.
        /// </summary>
        private object _featureIcon = string.Empty;
        public object FeatureIcon
        {
            get { return _featureIcon; }
            set
            {
                if (_featureIcon != value)
                {
                    _featureIcon = value;
                    RaisePropertyChangedEvent(FeatureIconPropertyName);
                }
            }
        }

        private string _featureName = string.Empty;
        public string FeatureName
        {
            get { return _featureName; }
            set
            {
                if (_featureName != value)
                {
                    _featureName = value;
                    RaisePropertyChangedEvent(FeatureNamePropertyName);
                }
            }
        }

        private string _featureUIName = string.Empty;
        public string FeatureUIName
        {
            get { return _featureUIName; }
            set
            {
                if (_featureUIName != value)
                {
                    _featureUIName = value;
                    RaisePropertyChangedEvent(FeatureUINamePropertyName);
                }
            }
        }

        private string _featureIconName = string.Empty;
        public string FeatureIconName
        {
            get { return _featureIconName; }
            set
            {
                if (_featureIconName != value)
                {
                    _featureIconName = value;
                    RaisePropertyChangedEvent(FeatureIconNamePropertyName);
                }
            }
        }

        private bool _featureStatus; // = false
        public bool FeatureStatus
        {
            get { return _featureStatus; }
            set
            {
                if (_featureStatus != value)
                {
                    _featureStatus = value;
                    RaisePropertyChangedEvent(FeatureStatusPropertyName);
                }
            }
        }
    }

    /// <summary>
    /// Bindable wrapper for one toolbar button. Unlike FeatureInfo, setting ButtonStatus also
    /// pushes the whole button back into the application settings.
    /// </summary>
    public class ButtonInfo : ObservableObject
    {
        private const string ButtonIconPropertyName = "ButtonIcon";
        private const string ButtonNamePropertyName = "ButtonName";
        private const string ButtonUINamePropertyName = "ButtonUIName";
        private const string ButtonIconNamePropertyName = "ButtonIconName";
        private const string ButtonStatusPropertyName = "ButtonStatus";
        private const string ButtonIndexPropertyName = "ButtonIndex";
        private const string SelectedButtonsHeaderPropertyName = "SelectedButtonsHeader";

        private object _ButtonIcon = string.Empty;
        public object ButtonIcon
        {
            get { return _ButtonIcon; }
            set
            {
                if (_ButtonIcon != value)
                {
                    _ButtonIcon = value;
                    RaisePropertyChangedEvent(ButtonIconPropertyName);
                }
            }
        }

        private string _ButtonName = string.Empty;
        public string ButtonName
        {
            get { return _ButtonName; }
            set
            {
                if (_ButtonName != value)
                {
                    _ButtonName = value;
                    RaisePropertyChangedEvent(ButtonNamePropertyName);
                }
            }
        }

        private string _ButtonUIName = string.Empty;
        public string ButtonUIName
        {
            get { return _ButtonUIName; }
            set
            {
                if (_ButtonUIName != value)
                {
                    _ButtonUIName = value;
                    RaisePropertyChangedEvent(ButtonUINamePropertyName);
                }
            }
        }

        private string _ButtonIconName = string.Empty;
        public string ButtonIconName
        {
            get { return _ButtonIconName; }
            set
            {
                if (_ButtonIconName != value)
                {
                    _ButtonIconName = value;
                    RaisePropertyChangedEvent(ButtonIconNamePropertyName);
                }
            }
        }

        private bool _ButtonStatus; // = false
        /// <summary>
        /// Backs ButtonIconIndex. It is copied into the thButton sent from the ButtonStatus setter,
        /// so it must be set before ButtonStatus for the stored entry to carry the right index.
        /// </summary>
        private int _ButtonIndex;

        public bool ButtonStatus
        {
            get { return _ButtonStatus; }

            set
            {
                if (_ButtonStatus != value)
                {
                    _ButtonStatus = value;
                    RaisePropertyChangedEvent(ButtonStatusPropertyName);

                    // Builds the entry from the backing fields as they are now, so name, UI name,
                    // icon name and index must already be assigned. In PopulateFeatures' object
                    // initializer they are, because ButtonStatus comes last.
                    ApplicationSettings.Instance.AppBar.ButtonUpdateItem(
                        new thButton(_ButtonName, _ButtonUIName, _ButtonStatus, _ButtonIconName, _ButtonIndex));
                    // Refreshing the live toolbar is skipped while exam or lockdown mode is on;
                    // the settings entry above is still updated.
                    if (!ApplicationSettings.Instance.AppBar.ExamMode &&
                        !ApplicationSettings.Instance.AppBar.LockDownMode)
                    {
                        Activation.UpdateToolbarButtonsForFeatureSwitcher();
                    }

                    // Analytics is sent only when the code that called this setter is named
                    // InvokeMethod, so assignments made directly from PopulateFeatures send
                    // nothing.
                    if (GetCallingMethodsCallerMethodName() == "InvokeMethod")
                    {
                        RW8.SettingsAnalytics.SendToolbarFeatureOnOff(_ButtonName, _ButtonStatus, false);
                    }

                }

                // Runs on every set, also when the value is unchanged, so PropertyChanged
                // subscribers hear about each assignment. PopulateFeatures relies on this through
                // its second ButtonStatus assignment.
                RaisePropertyChangedEvent(ButtonStatusPropertyName);
            }
        }

        public int ButtonIconIndex
        {
            get { return _ButtonIndex; }

            set
            {
                if (_ButtonIndex != value)
                {
                    _ButtonIndex = value;
                    RaisePropertyChangedEvent(ButtonIndexPropertyName);
                }
            }
        }

        /// <summary>
        /// Frame 0 is this method and frame 1 is the ButtonStatus setter, so GetFrame(2) names
        /// whatever invoked the setter.
        /// </summary>
        private static string GetCallingMethodsCallerMethodName()
        {
            return new StackTrace().GetFrame(2).GetMethod().Name;
        }
    }

    /// <summary>
    /// Exposes the debug window switch for the advanced tab. DebugMode reads and writes
    /// ApplicationSettings.Instance.ShowDebugWindow directly and raises DebugMode only when the
    /// stored value changes.
    /// </summary>
    public class AdvancedGeneralSettingsViewModel : ObservableObject
    {
        private bool _DebugMode;//Advanced User Interface Tab
        public bool DebugMode
        {
            get
            {
                return ApplicationSettings.Instance.ShowDebugWindow;
            }
            set
            {
                if (ApplicationSettings.Instance.ShowDebugWindow != value)
                {
                    ApplicationSettings.Instance.ShowDebugWindow = value;
                    RaisePropertyChangedEvent("DebugMode");
                }
            }
        }

    }

    /// <summary>
    /// Owns the thButtons collection the page binds to and forwards each button's status changes to
    /// the feature change notifier.
    /// </summary>
    public class FeaturesSettingsViewModel : ObservableObject
    {
        /// <summary>
        /// Replaced by a new instance on each PopulateFeatures call, so bindings learn of a rebuild
        /// through the thButtons property change, not through collection events.
        /// </summary>
        public ObservableCollection<ButtonInfo> thButtons { get; set; }
        private readonly RW8.IToolbarSettings _IToolbarSettings;
        private readonly RW8.Core.FeatureNotifier.IFeatureChangeNotifier _featureChangeNotifier;


        public FeaturesSettingsViewModel(ApplicationSettings settings, RW8.IToolbarSettings IToolbarSettings, RW8.Core.FeatureNotifier.IFeatureChangeNotifier featureChangeNotifier)
        {

            _IToolbarSettings = IToolbarSettings;
            _featureChangeNotifier = featureChangeNotifier;
            // Runs after the two injected services are stored, because the filtering and the
            // button handlers use them.
            PopulateFeatures();
            Resources.Instance.CultureChanged += Instance_CultureChanged;
            settings.AppBar.PropertyChanged += AppBar_PropertyChanged;

        }

        /// <summary>
        /// The sleep runs on a worker thread and the await resumes afterwards, so the rebuild
        /// happens about 500 ms after the event.
        /// </summary>
        private async void AppBar_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "UseWorkplaceTheme")
            {
                // was having trouble to repopulate the thButtons - I had to wait for the new theme to be applied before repopulating 
                await Task.Factory.StartNew((() =>  System.Threading.Thread.Sleep(500)));
                RepopulateFeatures();
            } else if (e.PropertyName == "ExamMode")
            {
                // Exam mode changes wait the same 500 ms; switching exam mode on only waits and
                // leaves the list as it is.
                await Task.Factory.StartNew((() => System.Threading.Thread.Sleep(500)));
                // if we're turning off exam mode, we have to perform the actions that got skipped during startup,
                // due to exam mode preventing code execution. We'll add more actions here if needed.
                if (!ApplicationSettings.Instance.AppBar.ExamMode)
                {
                    RepopulateFeatures();
                }
            }
        }

        private void Instance_CultureChanged(object sender, EventArgs e)
        {
            RepopulateFeatures();
        }

        private void RepopulateFeatures()
        {
            PopulateFeatures();
            // Needed because PopulateFeatures swaps the collection instance instead of editing it.
            RaisePropertyChangedEvent("thButtons");
        }

        private void PopulateFeatures()
        {
            // Reset to true at the end of each entry. The continue statements below leave before
            // any rule sets it false, so it is still true for the next entry.
            bool validFeature = true;

            var resources = Resources.Instance;

            thButtons = new ObservableCollection<ButtonInfo>();

            foreach (thButton feature in ApplicationSettings.Instance.AppBar.thButtons)
            {
                // TryFindResource returns null when no resource has that key, and the button then
                // has no icon.
                var _featureIcon = Application.Current.TryFindResource(feature.sIconName);
                var _featureUIName = resources.GetLocalizedValue(feature.sUIName);

                // TalkAndType and TalkAndTypeDictation are alternatives: in the UK market only
                // TalkAndTypeDictation is listed, elsewhere only TalkAndType. This match is
                // case-sensitive, unlike the checks below.
                if (feature.sIconName == "TalkAndType")
                {
                    if (_IToolbarSettings.Market == AppBarSettings.Marketplace.UK) { continue; }
                }
                else if (feature.sIconName == "TalkAndTypeDictation" && (_IToolbarSettings.Market != AppBarSettings.Marketplace.UK))
                {
                    continue;
                }

                // Spell and CheckIt are also exclusive: ShowCheckIt true hides spell and keeps
                // checkit, and false does the reverse.
                if ((feature.sIconName.ToLower() == "spell") && (ApplicationSettings.Instance.Spelling.ShowCheckIt))
                {
                    validFeature = false;
                }
                if ((feature.sIconName.ToLower() == "checkit") && (!ApplicationSettings.Instance.Spelling.ShowCheckIt))
                {
                    validFeature = false;
                }

                //Check to see if the feature is allowed
                if (!IsFeatureAllowed(feature.sIconName.ToLower()))
                    validFeature = false;

                if (validFeature)
                {
                    // The object initializer assigns in source order, so ButtonStatus is set last
                    // and its setter already has the name, icon name and index to write back. No
                    // handler is attached yet, so this assignment reaches no notifier.
                    var button = new ButtonInfo
                    {
                        ButtonName = feature.sName,
                        ButtonIcon = _featureIcon,
                        ButtonUIName = _featureUIName,
                        ButtonIconName = feature.sIconName,
                        ButtonIconIndex = feature.iIndex,
                        ButtonStatus = feature.sStatus
                    };
                    //postpone assignment of PropertyChanged until the Observable collection is complete,
                    //to prevent GA events from being sent on off-monitor elements.
                    if (!ApplicationSettings.Instance.AppBar.ExamMode)
                    {
                        button.PropertyChanged += ButtonInfo_OnPropertyChanged;
                    }
                    // Assigns the same value again, so the setter skips its update block but still
                    // raises ButtonStatus. Outside exam mode, ButtonInfo_OnPropertyChanged
                    // therefore sends each button's current state to the notifier once. Example:
                    // sStatus true gives one settings update during initialization and one
                    // notification here.
                    button.ButtonStatus = feature.sStatus;
                    
                    thButtons.Add(button);
                    
                    
                }
                validFeature = true;
            }

            

        }

        /// <summary>
        /// Forwards only ButtonStatus changes, passing the button's internal name rather than its
        /// localized UI name.
        /// </summary>
        private void ButtonInfo_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ButtonStatus")
            {
                var btnInfo = sender as ButtonInfo;
                if (btnInfo != null)
                {
                    _featureChangeNotifier.NotifyFeatureChanged(btnInfo.ButtonName, btnInfo.ButtonStatus);
                }
            }
        }

        /// <summary>
        /// Expects a lowercase feature name. It starts from allowed and lets each rule clear it;
        /// the language restriction at the end can clear any feature.
        /// </summary>
        private bool IsFeatureAllowed(string _feature)
        {
            bool featureAllowed = true;

            try
            {
                //UK Features
                if (_feature.ToLower() == "researchfolder" || _feature.ToLower() == "homophones" || _feature.ToLower() == "showhidehomophones")
                {
                    // The licence is loaded afresh on each call for these three features.
                    RWLicence licence = new RWLicence();
                    licence.Load();
                    // Free single licences, and UK-market licences with en_UK or cy_GB culture,
                    // get all three features. Any other licence keeps only the two homophone
                    // features, and only in the US market. Example: a US non-free licence allows
                    // homophones but not researchfolder.
                    if (licence.Single_Licence_Type == SingleLicenceType.Free || (licence.Market == MarketPlace.UK && (licence.CultureIndicator == Culture.en_UK || licence.CultureIndicator == Culture.cy_GB)))
                        featureAllowed = true;
                    else
                    {
                        if (licence.Market == MarketPlace.US && (_feature.ToLower() == "homophones" || _feature.ToLower() == "showhidehomophones"))
                            featureAllowed = true;
                        else
                            featureAllowed = false;
                    }

                }
                else if (_feature.ToLower() == "imagedictionary")
                {
                    // Image dictionary is hidden in the UK market, and here the market is read
                    // from the application settings rather than from the injected toolbar
                    // settings.
                    if (ApplicationSettings.Instance.AppBar.Market == AppBarSettings.Marketplace.UK)
                        featureAllowed = false;
                }
                else if (_feature.ToLower() == "readtheweb")
                {
                    // Read the web is kept only in the UK market.
                    if (_IToolbarSettings.Market != AppBarSettings.Marketplace.UK)
                        featureAllowed = false;
                }

                //For foreign languages some features are either not available or are beta.
                if (LanguageRestriction.GetInstance().IsFeatureLanguageRestricted(_feature, ApplicationSettings.Instance.AppBar.Language))
                    featureAllowed = false;
            }
            catch (Exception ex)
            {
                // The method then returns whatever featureAllowed held when the exception was
                // thrown, which is true if licence loading fails before any rule ran.
                Trace.WriteLine("Error in method: " + ex.Message);
            }
            return featureAllowed;
        }
    }
}
