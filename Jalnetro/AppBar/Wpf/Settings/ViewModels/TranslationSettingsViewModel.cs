/*
 * Exposes translation settings for binding: target and source language, voice speed, font size and
 * background colour, each setter writing through to the injected settings object and raising its
 * change event only on a real change. The two language lists are loaded once, at construction,
 * from XML files in the admin folder, and each current selection is the entry whose ShortCode
 * matches the stored code, or null when none does. A missing or unreadable file gives an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using Jalnetro.ReadAndWrite.UI;

namespace Jalnetro.AppBar.Wpf.Settings.ViewModels
{
	public class TranslationSettingsViewModel : ObservableObject
	{
		private RW8.ITranslationSettings transSettings;
		#region Private Members for all To/From Languages
		/// <summary>
		/// Field initialisers run before the constructor, so both paths are fixed from AdminPath at
		/// construction.
		/// </summary>
		private string FromFilePath = ApplicationSettings.Instance.CurrentPath.AdminPath + "\\FromTranslationLanguages.xml";
		private List<TranslatorLanguage> _allToLanguages;
		private TranslatorLanguage _ToLanguage;
		private string ToFilePath = ApplicationSettings.Instance.CurrentPath.AdminPath + "\\ToTranslationLanguages.xml";
		private List<TranslatorLanguage> _allFromLanguages;
		private TranslatorLanguage _FromLanguage;
		#endregion

		public TranslationSettingsViewModel(RW8.ITranslationSettings translationSettings)
		{
			transSettings = translationSettings;

			// <--- Language-related code
			// To Language
			_allToLanguages = GetLanguageList(ToFilePath);
			// If two entries share the stored code, SingleOrDefault throws out of the constructor.
			_ToLanguage = _allToLanguages.SingleOrDefault(m => m.ShortCode == transSettings.ToLanguage);
			// From Language
			_allFromLanguages= GetLanguageList(FromFilePath);
			_FromLanguage = _allFromLanguages.SingleOrDefault(m => m.ShortCode == transSettings.FromLanguage);
		}

		#region Settings Properties

		// <--- Language-related code
		public TranslatorLanguage ToLanguage
		{
			get => _ToLanguage;
			set
			{
				// TranslatorLanguage does not override Equals, so this compares references,
				// meaning only the list's own instances count as the same.
				if (_ToLanguage != value)
				{
					_ToLanguage = value;
					// value must not be null, since its ShortCode is read here.
					transSettings.ToLanguage = value.ShortCode;
					RaisePropertyChangedEvent("ToLanguage");
				}
			}
		}

		public TranslatorLanguage FromLanguage
		{
			get => _FromLanguage;
			set
			{
				if (_FromLanguage != value)
				{
					_FromLanguage = value;
					transSettings.FromLanguage = value.ShortCode;
					RaisePropertyChangedEvent("FromLanguage");
				}
			}
		}

		public string VoiceSpeed
		{
			get { return transSettings.VoiceSpeed; }
			set
			{
				if (transSettings.VoiceSpeed != value)
				{
					transSettings.VoiceSpeed = value;
					RaisePropertyChangedEvent("VoiceSpeed");
				}
			}
		}

		public int FontSize
		{
			get { return transSettings.FontSize; }
			set
			{
				if (transSettings.FontSize != value)
				{
					transSettings.FontSize = value;
					RaisePropertyChangedEvent("FontSize");
				}
			}
		}

		public string BackgroundColor
		{
			get { return transSettings.BackgroundColor; }
			set
			{
				if (transSettings.BackgroundColor != value)
				{
					transSettings.BackgroundColor = value;
					RaisePropertyChangedEvent("BackgroundColor");
				}
			}
		}
		#endregion
		public List<TranslatorLanguage> AllToLanguages { get { return _allToLanguages; } }

		public List<TranslatorLanguage> AllFromLanguages { get { return _allFromLanguages; } }
		/// <summary>
		/// Deserialises the whole file into the shared AdminTranslationLanguages.Instance,
		/// replacing what was there, then copies each entry's code and description; the second call
		/// in the constructor leaves the source-language file in that instance.
		/// </summary>
		private List<TranslatorLanguage> GetLanguageList(String XMLFilePath)
		{
			//load TranslatorLanguages from XML file
			TranslatorLanguage language;
			List<TranslatorLanguage> _allLanguages = new List<TranslatorLanguage>();
			try
			{
				if (System.IO.File.Exists(XMLFilePath))
				{
					//Set the XML serializer type and get the stream reader for the XML file
					XmlSerializer reader = new XmlSerializer(typeof(AdminTranslationLanguages));
					using (System.IO.TextReader tr = new System.IO.StreamReader(XMLFilePath))
					{
						AdminTranslationLanguages.Instance = (AdminTranslationLanguages)reader.Deserialize(tr);
					}

					//Loop over the languages in the XML file and populate languages for TranslatorLanguages class
					foreach (AdminTranslationLanguage Lang in AdminTranslationLanguages.Instance.TranslationLanguages)
					{
						language = new TranslatorLanguage();
						language.ShortCode = Lang.ShortCode;
						language.Description = Lang.Description;
						_allLanguages.Add(language);
						language = null;
					}
					GC.Collect();
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Language XML files corrupt. Error in method: " + ex.ToString());

			}
			return _allLanguages;

		}
	}
	public class TranslatorLanguage
	{
		public TranslatorLanguage()
		{
		}

		public string ShortCode { get; set; }
		public string Description { get; set; }

		/// <summary>
		/// Lets a bound list show the description without a display member.
		/// </summary>
		public override string ToString()
		{
			return Description;
		}
	}

	public class TranslatorSpeed
	{
		public TranslatorSpeed()
		{
		}

		public string ServerCode { get; set; }
		public string Description { get; set; }
	}
}
