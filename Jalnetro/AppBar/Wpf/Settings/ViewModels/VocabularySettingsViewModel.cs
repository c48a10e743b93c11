/*
 * Wraps three vocabulary list flags of the injected settings for binding. Nothing is cached here,
 * so reads always come from the settings object, and each setter writes through and raises its
 * change event only when the stored value differs.
 */
using Jalnetro.ReadAndWrite.UI;

namespace Jalnetro.AppBar.Wpf.Settings.ViewModels
{
	public class VocabularySettingsViewModel : ObservableObject
	{
		RW8.IVocabularySettings vocabSettings;

		public VocabularySettingsViewModel(RW8.IVocabularySettings vocabSettings)
		{
			this.vocabSettings = vocabSettings;
		}

		/// <summary>
		/// The property name raised is the same name the settings object uses.
		/// </summary>
		public bool VocabListWindow
		{
			get
			{
				return vocabSettings.VocabListWindow;
			}
			set
			{
				if (vocabSettings.VocabListWindow != value)
				{
					vocabSettings.VocabListWindow = value;
					RaisePropertyChangedEvent("VocabListWindow");
				}
			}
		}

		public bool VocabListImages
		{
			get
			{
				return vocabSettings.VocabListImages;
			}
			set
			{
				if (vocabSettings.VocabListImages != value)
				{
					vocabSettings.VocabListImages = value;
					RaisePropertyChangedEvent("VocabListImages");
				}
			}
		}

		public bool VocabListDefinitions
		{
			get
			{
				return vocabSettings.VocabListDefinitions;
			}
			set
			{
				if (vocabSettings.VocabListDefinitions != value)
				{
					vocabSettings.VocabListDefinitions = value;
					RaisePropertyChangedEvent("VocabListDefinitions");
				}
			}
		}
	}
}
