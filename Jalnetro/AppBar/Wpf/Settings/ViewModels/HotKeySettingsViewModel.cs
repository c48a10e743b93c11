/*
 * Lists the application's hotkeys on the settings page and writes edits back into the stored
 * HotKeyItem entries. Each HotKeyItem allowed for the current language becomes a GeneralHotKeyItem
 * with a localized label and its combination text. A PropertyChanged handler on that row parses
 * the text back into the stored entry through SetKeyCombination. A culture change builds a fresh
 * collection from the settings and raises hotkeyComboItem so the view rebinds.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CommonControls;
using Prism.Commands;
using Prism.Mvvm;
using Jalnetro.ReadAndWrite.UI;
using RW8;
using WPFLocalizeExtension.Extensions;

namespace Jalnetro.AppBar.Wpf.Settings.ViewModels
{
  public class GeneralHotKeyItem : BindableBase
    {
        private const string HotKeyPropertyName = "HotKey";
        private const string KeyCombinationPropertyName = "KeyCombination";

        private string _hotKey = string.Empty;
        public string HotKey
        {
            get { return _hotKey; }
            set { SetProperty(ref _hotKey, value, HotKeyPropertyName); }
        }

        private string _keyCombination = string.Empty;
        public string KeyCombination
        {
            get { return _keyCombination; }
            set { SetProperty(ref _keyCombination, value, KeyCombinationPropertyName); }
        }
    }

    public class HotkeyItem : BindableBase
    {
        private const string FeaturePropertyName = "Feature";
        private const string HotkeyComboPropertyName = "HotKeyCombo";

        private string _feature = string.Empty;
        public string Feature
        {
            get { return _feature; }
            set { SetProperty(ref _feature, value, FeaturePropertyName); }
        }

        private string _hotkeyCombo = string.Empty;
        public string HotKeyCombo
        {
            get { return _hotkeyCombo; }
            set { SetProperty(ref _hotkeyCombo, value, HotkeyComboPropertyName); }
        }
    }

    

    public class HotKeySettingsViewModel : ObservableObject
    {
        private IHotKeySettings iHotkeySettings;
        public ObservableCollection<GeneralHotKeyItem> hotkeyComboItem { get; set; }

        
        private HotkeyItem selectedHotKey;

        public HotKeySettingsViewModel(ApplicationSettings instance)
        {

            HotKeyItem[] allHotkeys = instance.AppBar.HotKeyItems;
            hotkeyComboItem = new System.Collections.ObjectModel.ObservableCollection<GeneralHotKeyItem>();
            // GetAllHotkeys appends, so the collection must be new and empty first.
            GetAllHotkeys(allHotkeys);
            Resources.Instance.CultureChanged += Instance_CultureChanged;
        }
        private void Instance_CultureChanged(object sender, EventArgs e)
        {
            HotKeyItem[] allHotkeys = ApplicationSettings.Instance.AppBar.HotKeyItems;
            hotkeyComboItem = new System.Collections.ObjectModel.ObservableCollection<GeneralHotKeyItem>();
            GetAllHotkeys(allHotkeys);
            RaisePropertyChangedEvent("hotkeyComboItem");
        }

        public void GetAllHotkeys(HotKeyItem[] allHotkeys)
        {
            for (int i = 0; i < allHotkeys.Length; i++)
            {
                if (LanguageRestriction.GetInstance().IsHkFeatureAllowed(allHotkeys[i].sFunction, ApplicationSettings.Instance.AppBar.Language))
                {
                    // The label key is HK_ plus the function name with spaces and ampersands
                    // turned into underscores; for example "Read & Write" becomes HK_Read___Write.
                    hotkeyComboItem.Add(new GeneralHotKeyItem() { HotKey = LocExtension.GetLocalizedValue<string>("HK_" + allHotkeys[i].sFunction.Replace(' ', '_').Replace("&", "_")), KeyCombination = allHotkeys[i].sHotKey });
                    // Copied to a local so each handler captures its own entry; a lambda using i
                    // would see the loop variable's final value.
                    HotKeyItem hotKeyItem = allHotkeys[i];
                    // Fires for any property change on the row, including HotKey, and always
                    // writes back the row's current KeyCombination.
                    hotkeyComboItem[hotkeyComboItem.Count - 1].PropertyChanged += (sender, e) => SetKeyCombination(hotKeyItem, ((GeneralHotKeyItem)sender).KeyCombination);
                }
            }
        }

        /// <summary>
        /// Takes a combination as the page shows it, e.g. "Ctrl+Shift+P": the modifiers, then a
        /// System.Windows.Forms.Keys name. An empty combination removes the hotkey; one whose key
        /// is no key name, or a modifier, is not taken. The listener registers the saved hotkeys
        /// at start.
        /// </summary>
        private static void SetKeyCombination(HotKeyItem item, string combination)
        {
            combination = (combination ?? string.Empty).Trim();
            string[] parts = combination.Split('+').Select(part => part.Trim()).ToArray();
            // The key is the last part after splitting on +; for an empty combination, parts holds
            // one empty string.
            string keyName = parts[parts.Length - 1];
            System.Windows.Forms.Keys key = System.Windows.Forms.Keys.None;
            // Example: "Ctrl+Shift+P" gives key P and passes. "Ctrl+Shift" parses Shift, which has
            // a modifier bit, so the method returns and leaves the item unchanged.
            if (keyName != string.Empty && (!Enum.TryParse(keyName, true, out key) || (key & System.Windows.Forms.Keys.Modifiers) != 0))
            {
                return;
            }
            item.sHotKey = combination;
            // key.ToString() gives the enum's own spelling, so "p" is stored as P. The combination
            // text itself is kept as typed, only trimmed.
            item.sKeyName = keyName == string.Empty ? null : key.ToString();
            // Modifiers are matched anywhere in the parts, ignoring case; an empty combination
            // clears all three flags.
            item.blnCtrl = parts.Contains("Ctrl", StringComparer.OrdinalIgnoreCase);
            item.blnShift = parts.Contains("Shift", StringComparer.OrdinalIgnoreCase);
            item.blnAlt = parts.Contains("Alt", StringComparer.OrdinalIgnoreCase);
        }
    }
}
