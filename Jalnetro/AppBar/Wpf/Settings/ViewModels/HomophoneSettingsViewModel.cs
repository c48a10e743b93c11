/*
 * Backs the homophone settings page, reading and writing every option straight through the
 * injected IHomophone. Changing confusables or the chosen database reloads
 * RW8.Homophones.Homophones.Instance. The database choices are two localized entries keyed by the
 * BasicDatabase flag, rebuilt on culture change. The ignore list is mirrored from the settings and
 * rewritten as a whole when a word is deleted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommonControls;
using RW8;
using RW8.Homophones;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Prism.Commands;
using Prism.Mvvm;
using Jalnetro.ReadAndWrite.UI;
using System.Windows.Input;

namespace Jalnetro.AppBar.Wpf.Settings.ViewModels
{
 public class HomophoneSettingsViewModel : ObservableObject
    {
        #region Private Members
        private KeyValuePair<bool, string> homophoneDatabase;
        /// <summary>
        /// Entry keys match IHomophone.BasicDatabase: false for the full database, true for the
        /// basic one. The value is the localized name shown in the list.
        /// </summary>
        public ObservableCollection<KeyValuePair<bool, string>> homophoneDatabases = new ObservableCollection<KeyValuePair<bool, string>>();

        private IResources resources;
        private IHomophone homophoneSettings;
        #endregion

        public HomophoneSettingsViewModel(IHomophone _homophone, IResources _resources)
        {
            homophoneSettings = _homophone;
            resources = _resources;

            // On culture change only the database names are rebuilt; the ignore list is left as it
            // is.
            resources.CultureChanged += (sender, e) => PopulateDatabaseList();
            DeleteIgnoredWordCommand = new DelegateCommand<string>(OnDeleteIgnoredWordCommand);

            // Created before PopulateIgnoreList runs, because that method clears it first.
            IgnoreWordList = new ObservableCollection<IgnoreWordItem>();
            // Must run before anything reads SelectedDatabaseName, whose getter takes the first
            // entry as its fallback.
            PopulateDatabaseList();
            PopulateIgnoreList();
        }

        private DelegateCommand<string> DeleteIgnoredWordCommand;
        public ICommand DeleteIgnoredWord => DeleteIgnoredWordCommand;

        /// <summary>
        /// Removes a word by resetting the stored ignore list, re-adding every displayed word that
        /// differs from it, and then reloading the display from the store. The match is
        /// case-sensitive, and every copy equal to the word is dropped.
        /// </summary>
        private void OnDeleteIgnoredWordCommand(string ignoredWord)
        {
            try
            {
                homophoneSettings.IgnoreListReset();
                foreach(var ignoreWord in IgnoreWordList)
                {
                    if(ignoreWord.IgnoreWord != ignoredWord)
                    {
                        homophoneSettings.AddToIgnoreList(ignoreWord.IgnoreWord);
                    }
                }
                PopulateIgnoreList();
            }
            catch (Exception ex)
            {
                // On error the store holds only the words re-added so far, and the displayed list
                // is not reloaded.
                Trace.WriteLine("Error in method: " + ex.ToString());
            }
        }

        public bool IncludeConfusables
        {
            get { return homophoneSettings.IncludeConfusables; }
            set
            {
                if (homophoneSettings.IncludeConfusables != value)
                {
                    homophoneSettings.IncludeConfusables = value;
                    // Reloads the shared homophone data so the new setting takes effect.
                    RW8.Homophones.Homophones.Instance.ReloadHomophones();
                    RaisePropertyChangedEvent("IncludeConfusables");
                }
            }
        }

        public string HighlightColor
        {
            get { return homophoneSettings.HighlightColour; }
            set
            {
                if (homophoneSettings.HighlightColour != value)
                {
                    homophoneSettings.HighlightColour = value;
                    RaisePropertyChangedEvent("HighlightColor");
                }
            }
        }

        public ObservableCollection<IgnoreWordItem> IgnoreWordList { get; set; }

        public class IgnoreWordItem : BindableBase
        {
            private const string IgnoreWordPropertyName = "IgnoreWord";

            private string _ignoreWord = string.Empty;
            public string IgnoreWord
            {
                get { return _ignoreWord; }
                set { SetProperty(ref _ignoreWord, value, IgnoreWordPropertyName); }
            }

            /// <summary>
            /// Returns an empty string, so any display text must come from binding to IgnoreWord.
            /// </summary>
            public override string ToString()
            {
                return ("");
            }
        }

        public bool MoveNext
        {
            get { return homophoneSettings.MoveNext; }
            set
            {
                if (homophoneSettings.MoveNext != value)
                {
                    homophoneSettings.MoveNext = value;
                    RaisePropertyChangedEvent("MoveNext");
                }
            }
        }

        #region Databases
        private void PopulateDatabaseList()
        {
            homophoneDatabases.Clear();
            homophoneDatabases.Add(new KeyValuePair<bool, string>(false, resources.GetLocalizedValue("HomoDatabaseAll")));
            homophoneDatabases.Add(new KeyValuePair<bool, string>(true, resources.GetLocalizedValue("HomoDatabaseBasic")));
            // Rebuilt entries carry new text, so the selection is raised again for the view to
            // match one of the new entries.
            RaisePropertyChangedEvent("SelectedDatabaseName");
        }
        public ObservableCollection<KeyValuePair<bool, string>> HomophoneDatabases
        {
            get { return homophoneDatabases; }
        }

        public KeyValuePair<bool, string> SelectedDatabaseName
        {
            get
            {
                bool value = homophoneSettings.BasicDatabase;

                // Falls back to the first entry, the full database, when no key matches; ElementAt
                // throws if the list is empty.
                var homophoneDatabase = HomophoneDatabases.ElementAt(0);
                foreach (KeyValuePair<bool, string> _homophoneDatabase in HomophoneDatabases)
                {
                    if (_homophoneDatabase.Key == value)
                    {
                        homophoneDatabase = _homophoneDatabase;
                        break;
                    }
                }
                return homophoneDatabase;
            }
            set
            {
                // Only the key is compared, so picking the same database under a different
                // localized name changes nothing.
                if (homophoneSettings.BasicDatabase != value.Key)

                {
                    homophoneSettings.BasicDatabase = value.Key;
                    RW8.Homophones.Homophones.Instance.ReloadHomophones();
                    RaisePropertyChangedEvent("SelectedDatabaseName");
                }
            }
        }

        #endregion

        public void PopulateIgnoreList()
        {
            //Ignore List
            IgnoreWordList.Clear();
            try
            {
                foreach (string word in homophoneSettings.getIgnoreArray())

                {
                    // Null or empty entries from the store are skipped.
                    if (!string.IsNullOrEmpty(word))
                    {
                        IgnoreWordList.Add(new IgnoreWordItem
                        {
                            IgnoreWord = word
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception leaves the list holding only the words added before it.
                Trace.WriteLine("Error in method: " + ex.ToString());
            }
        }
    }
}
