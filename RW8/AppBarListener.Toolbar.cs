/*
 * Handles the docked toolbar for the partial AppBarListener: it reacts to setting changes, keeps
 * the current user's Run registry value in step with the start-up option, applies default button
 * visibility and icon sets from the activation code, and moves the bar between screen edges. Dock
 * changes go from _appbar_AppBarDockChanged through SetAppBarSize and PositionImageDictionary,
 * save the edge in _settings.AppBar.DockType (0 left, 1 top, 2 right, 5 bottom) and start the
 * realign timer, whose tick handler acts only when docked right. Shared state includes _doTrans,
 * which LoadToolbarSettings sets and the anchor button consumes, and _autoHideCheck, which the
 * first deactivate or mouse move clears. Toolbar clicks arrive at _toolbar_ButtonClick, which lets
 * help through before the interaction check and sends other tags to a menu or to ClickButton. Most
 * handlers catch every exception and write it to Trace instead of rethrowing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Microsoft.Win32;
using CommonControls;
using Dictionary_Presentation_Layer;
using PredictionInterface;
using PredictionPresentation;
using ScanningPresentation;
using TalkAndType;
using Jalnetro_Presentation_Services.Common_Dialogs;
using Application = System.Windows.Forms.Application;

namespace RW8
{
	public partial class AppBarListener : IAppBarListener, IDisposable, IScanningListener, IPictureDictionaryListener, IPredictionListener, ISpellingListener, IResourceStyleEditor, IPDFReaderController, ISpeechListener , IPredictionProcessCommunicator
	{
		/// <summary>
		/// Reacts only to the "Language" and "LockDownMode" property names and ignores every other
		/// change. On a language change it reloads the prohibited-word list, resets the default
		/// button sizes and passes the new language from the shared ApplicationSettings instance
		/// onward, in that order.
		/// </summary>
		void AppBar_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Language")
			{
				_storage.LoadProhibitedWords();
				_toolbar.SetButtonDefaultSizes();
				ServiceBridge.Logic.CurrentLanguageChanged(ApplicationSettings.Instance.AppBar.Language);
			}

			// The settings window is closed on any change of this property, whatever the new value
			// is.
			if (e.PropertyName == "LockDownMode")
			{
				CloseSettingsWindow();
			}
		}

		/// <summary>
		/// Keeps the current user's Run registry value in step with _settings.AppBar.RunOnStartUp,
		/// unless configuration or a marker file under the common application data folder blocks
		/// start-up launching. Any exception is written to Trace and swallowed.
		/// </summary>
		void LaunchOnStartUp()
		{
			try
			{
                // If the code is running in a disposable session, launching on startup can be blocked through the app settings.
                string blockLaunchAppOnStartup = ConfigurationManager.AppSettings["BlockLaunchOnStartup"];
                // Only the exact string "1" blocks launching. A missing key, an empty value or any
                // other text such as "true" falls through to the registry handling.
                if (!string.IsNullOrEmpty(blockLaunchAppOnStartup) && blockLaunchAppOnStartup == "1")
                {
                    return;
                }

                // With no marker file, the setting decides: true writes the executable path as the
                // Run value and false removes it. Because false is passed to DeleteValue, a value
                // that is already absent raises no error.
                if (File.Exists(string.Concat(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"\Jalnetro\ReadAndWrite\nolaunch.dat")) == false)
                {
                    RegistryKey runKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);

                    if (_settings.AppBar.RunOnStartUp)
                    {
                        // if we want to run on start up then set the value in the registry
                        runKey.SetValue("Read&Write", Application.ExecutablePath);
                    }
                    else
                    {
                        runKey.DeleteValue("Read&Write", false);
                    } 
                    // Closes the key that was opened with write access above.
                    runKey.Close();
                }
                else
                    if (File.Exists(string.Concat(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"\Jalnetro\ReadAndWrite\nolaunch.dat")))
                    {
                        Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true).DeleteValue("Read&Write", false);
                        _settings.AppBar.RunOnStartUp = false;
                    }
			}
			catch (Exception e)
			{
				Trace.WriteLine("Error in method : " + e);
			}
		}

		/// <summary>
		/// Posts one spelling-log record through the dialog's BeginInvoke, which queues the
		/// licensing PostSpellingData call on the dialog's UI thread and returns without waiting.
		/// The licence's enterprise flag goes in as a sixth argument after the five values
		/// received.
		/// </summary>
		void _SpellDialog_SpellLogPost(string context, string errorword, string replacement, string errortype, string date)
		{
			this._SpellDialog.BeginInvoke(new PostSpellingThread(Jalnetro.ReadAndWrite.Licensing.Activation.GetInstance().PostSpellingData), new object[] { context, errorword, replacement, errortype, date, this._licence.Enterprise });
		}

		/// <summary>
		/// Closes the splash form and clears the field, so later calls find null and do nothing. A
		/// failure while closing is only traced.
		/// </summary>
		internal void CloseSplashScreen()
		{
			try
			{
				if (this._frmSplash != null)
				{
					this._frmSplash.Close();
					this._frmSplash = null;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Error in method: " + ex.ToString());
			}
		}

		/// <summary>
		/// Shows or hides the buttons of the "My Features" group according to the activation code's
		/// default features, then applies the code's default icon set. It first builds three lists
		/// from every toolbar button whose feature set is enabled: the lower-case feature name,
		/// that name joined to the button's toolbar index by a colon, and the matching licensing
		/// enum. The second and third lists are filled in step, so the same position in each refers
		/// to the same button; only the first list is sorted later.
		/// </summary>
		private void ApplyDefaultFeaturesFromActCode(bool blnFirstRunWizUsed)
		{
			try
			{
				String strChkBuildButton = "";
				String tempAdminLocation = "";
				ArrayList arStrDefaultFeatures = new ArrayList();
				ArrayList arStrDefaultFeaturesFound = new ArrayList();
				ArrayList arDefaultFeaturesEnum = new ArrayList();
				Jalnetro.ReadAndWrite.Licensing.Activation activateInstance = Jalnetro.ReadAndWrite.Licensing.Activation.GetInstance();
				bool IsUsingPrinUserSetting;
				// Default features are initialised from the activation code before the activation
				// file is checked, so this call happens even when the method then returns early
				// without touching the toolbar.
				activateInstance.InitialiseDefaultFeatures(activateInstance.ActivationCode);

				if (File.Exists(Jalnetro.ReadAndWrite.Licensing.Licence.ActivationFilePath) == false)
				{
					return;
				}

				// A button whose feature set is disabled, or whose text matches none of the cases,
				// adds nothing. Example: a "Calculator" button at index 7 adds "calculator",
				// "calculator:7" and CALCULATOR.
				for (int i = 0; i <= _toolbar.Count - 1; i++)
				{
					if (_toolbar.getFeatureSetEnabled(i) == true)
					{
						switch (_toolbar.getText(i))
						{
							case "Spell Check":
								arStrDefaultFeatures.Add("spelling");
								arStrDefaultFeaturesFound.Add("spelling" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.SPELLINGS);
								break;
							case "Prediction":
								arStrDefaultFeatures.Add("prediction");
								arStrDefaultFeaturesFound.Add("prediction" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.PREDICTION);
								break;
							case "Dictionary":
								arStrDefaultFeatures.Add("dictionary");
								arStrDefaultFeaturesFound.Add("dictionary" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.DICTIONARY);
								break;
							case "Picture Dictionary":
								arStrDefaultFeatures.Add("picture dictionary");
								arStrDefaultFeaturesFound.Add("picture dictionary" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.PICTURE_DICTIONARY);
								break;
							case "Word Wizard":
								arStrDefaultFeatures.Add("word wizard");
								arStrDefaultFeaturesFound.Add("word wizard" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.WORDLIST);
								break;
							case "Show":
								arStrDefaultFeatures.Add("show homophones in ms word");
								arStrDefaultFeaturesFound.Add("show homophones in ms word" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.SHOW_HOMOPHONES_DIALOG);
								break;
							case "Sounds Like":
								arStrDefaultFeatures.Add("get homophone suggestions");
								arStrDefaultFeaturesFound.Add("get homophone suggestions" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.GET_SUGGESTIONS);
								break;
							case "Hide":
								arStrDefaultFeatures.Add("hide homophones in ms word");
								arStrDefaultFeaturesFound.Add("hide homophones in ms word" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.HIDE_HOMOPHONES);
								break;
							case "Verb Checker":
								arStrDefaultFeatures.Add("verb checker");
								arStrDefaultFeaturesFound.Add("verb checker" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.VERB_CONJUGATOR);
								break;
							case "Calculator":
								arStrDefaultFeatures.Add("calculator");
								arStrDefaultFeaturesFound.Add("calculator" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.CALCULATOR);
								break;
							case "Rewind":
								arStrDefaultFeatures.Add("rewind speech");
								arStrDefaultFeaturesFound.Add("rewind speech" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.REWIND);
								break;
							case "Play":
								arStrDefaultFeatures.Add("speak current");
								arStrDefaultFeaturesFound.Add("speak current" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.PLAY);
								break;
							case "Pause":
								arStrDefaultFeatures.Add("pause speech");
								arStrDefaultFeaturesFound.Add("pause speech" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.PAUSE);
								break;
							case "Forward":
								arStrDefaultFeatures.Add("fast forward speech");
								arStrDefaultFeaturesFound.Add("fast forward speech" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.FORWARD);
								break;
							case "Stop":
								arStrDefaultFeatures.Add("stop speech");
								arStrDefaultFeaturesFound.Add("stop speech" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.STOP);
								break;
							case "Screenshot Reader":
								arStrDefaultFeatures.Add("screenshot reader");
								arStrDefaultFeaturesFound.Add("screenshot reader" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.SCREENSHOT_READER);
								break;
							case "Speech Maker":
								arStrDefaultFeatures.Add("speech maker");
								arStrDefaultFeaturesFound.Add("speech maker" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.AUDIO_MAKER);
								break;
							case "Daisy Reader":
								arStrDefaultFeatures.Add("daisy reader");
								arStrDefaultFeaturesFound.Add("daisy reader" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.DAISY_READER);
								break;
							case "Pronounce":
								arStrDefaultFeatures.Add("pronunciation tutor");
								arStrDefaultFeaturesFound.Add("pronunciation tutor" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.PRONUNCIATION_TUTOR);
								break;
							case "Scan":
								arStrDefaultFeatures.Add("scan text");
								arStrDefaultFeaturesFound.Add("scan text" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.SCANNER);
								break;
							case "Fact Finder":
								arStrDefaultFeatures.Add("fact finder");
								arStrDefaultFeaturesFound.Add("fact finder" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.FACTFINDER);
								break;
							case "Fact Folder":
								arStrDefaultFeatures.Add("fact folder");
								arStrDefaultFeaturesFound.Add("fact folder" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.FOLDER_FACT);
								break;
							case "Fact Mapper":
								arStrDefaultFeatures.Add("fact mapper");
								arStrDefaultFeaturesFound.Add("fact mapper" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.FACT_MAPPER);
								break;
							case "Screen Masking":
								arStrDefaultFeatures.Add("screen masking");
								arStrDefaultFeaturesFound.Add("screen masking" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.SCREEN_MASKING);
								break;
							case "Speech Input":
								arStrDefaultFeatures.Add("speech input");
								arStrDefaultFeaturesFound.Add("speech input" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.SPEECH_INPUT);
								break;
							case "Translator":
								arStrDefaultFeatures.Add("translator");
								arStrDefaultFeaturesFound.Add("translator" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.TRANSLATOR);
								break;
							case "PDF Aloud":
								arStrDefaultFeatures.Add("pdf aloud");
								arStrDefaultFeaturesFound.Add("pdf aloud" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.PDF_READER);
								break;
							// The four colour highlights, clear, collect and summary buttons all
							// map to HIGHLIGHTER, so that one default decides the visibility of
							// all of them.
							case "Yellow highlight":
								arStrDefaultFeatures.Add("yellow highlight");
								arStrDefaultFeaturesFound.Add("yellow highlight" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.HIGHLIGHTER);
								break;
							case "Blue highlight":
								arStrDefaultFeatures.Add("blue highlight");
								arStrDefaultFeaturesFound.Add("blue highlight" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.HIGHLIGHTER);
								break;
							case "Green highlight":
								arStrDefaultFeatures.Add("green highlight");
								arStrDefaultFeaturesFound.Add("green highlight" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.HIGHLIGHTER);
								break;
							case "Pink highlight":
								arStrDefaultFeatures.Add("pink highlight");
								arStrDefaultFeaturesFound.Add("pink highlight" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.HIGHLIGHTER);
								break;
							case "Clear highlights":
								arStrDefaultFeatures.Add("clear highlights");
								arStrDefaultFeaturesFound.Add("clear highlights" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.HIGHLIGHTER);
								break;
							case "Collect highlights":
								arStrDefaultFeatures.Add("collect highlights");
								arStrDefaultFeaturesFound.Add("collect highlights" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.HIGHLIGHTER);
								break;
							case "Vocabulary":
								arStrDefaultFeatures.Add("vocabulary list");
								arStrDefaultFeaturesFound.Add("vocabulary list" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.VOCABULARY);
								break;
							case "Summary":
								arStrDefaultFeatures.Add("summary");
								arStrDefaultFeaturesFound.Add("summary" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.HIGHLIGHTER);
								break;
							case "Word Cloud":
								arStrDefaultFeatures.Add("word cloud");
								arStrDefaultFeaturesFound.Add("word cloud" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.WORD_CLOUD);
								break;
							case "Voice Note":
								arStrDefaultFeatures.Add("voice note");
								arStrDefaultFeaturesFound.Add("voice note" + ":" + i.ToString());
								arDefaultFeaturesEnum.Add(Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES.VOICE_NOTE);
								break;
						}
					}

				}
				// ArrayList.BinarySearch gives correct results only on a sorted list, so this list
				// is sorted. The index-bearing list stays in toolbar order and is searched
				// linearly instead.
				arStrDefaultFeatures.Sort();
			    tempAdminLocation = Jalnetro.ReadAndWrite.Licensing.Activation.GetAdminFolder();
			    // An empty admin folder counts as no marker file. When the marker exists, no
			    // visibility or icon defaults are applied at all.
			    IsUsingPrinUserSetting = tempAdminLocation != "" ? File.Exists(tempAdminLocation + @"\UsingPrinUserSetting.dat") : false;
				
				if(IsUsingPrinUserSetting == false)
				{
					foreach (ButtonGroupItem groupItem in _settings.AppBar.ButtonGroupItems)
					{
						// This test does not depend on the group being visited, so it settles on
						// the first pass. If the current group is not "My Features" and the
						// first-run wizard was used, the loop ends before any button changes.
						if (_settings.AppBar.optToolbarButtonGroupNameCurrent.ToLower() != "My Features".ToLower())
						{
							if (blnFirstRunWizUsed == true)
							{
								break;
							}
						}
						// Group names are compared case-insensitively by lower-casing both sides.
						// Only the first matching group is processed, because the loop breaks
						// after it.
						if ("My Features".ToLower() == groupItem.sButtonGroupName.ToLower())
						{
							foreach (ToolbarButtonItem item in groupItem.ToolbarButtonGroupItems)
							{
								strChkBuildButton = "";
								strChkBuildButton = item.sButtonName.ToLower();
								// An item changes only if its lower-cased name equals a collected
								// feature name, as an item named "Verb Checker" matches "verb
								// checker".
								if (arStrDefaultFeatures.BinarySearch(strChkBuildButton) >= 0)
								{
									// found a need to apply the act code defaults
									for (int i = 0; i <= arStrDefaultFeaturesFound.Count; i++)
									{
										string strTemp = arStrDefaultFeaturesFound[i].ToString();
										// The colon in the prefix stops a shorter name from
										// matching a longer one that starts with it. If two
										// toolbar buttons share a name, only the first entry found
										// is applied, because the search stops at the first hit.
										if (strTemp.StartsWith(strChkBuildButton + ":", StringComparison.Ordinal))
										{
											// we've found the point in the array where we have the strChk and the number to change a button to
											int iButtonPos = int.Parse(strTemp.Split(':')[1]);
											// The enum at the same list position as the matched
											// entry decides whether the feature is a default. The
											// answer is applied to both the live toolbar button
											// and the saved item, which keeps them in agreement.
											// Continuing the example, "calculator:7" parses to
											// position 7.
											bool IsDefaultFeature = Jalnetro.ReadAndWrite.Licensing.Activation.IsDefaultFeature((Jalnetro.ReadAndWrite.Licensing.DEFAULT_FEATURES) arDefaultFeaturesEnum[i]);
											_toolbar.setVisible(iButtonPos, IsDefaultFeature, false);
											item.blnIsVisible = IsDefaultFeature;
											break;
										}
									}
								}
							}
							// Realigning once after the whole group has been handled does the
							// layout in a single pass after all setVisible calls.
							_toolbar.RelignAllButtons();
							break;
						}
					}
					// now check to see what the default icon?artwork? set that needs applying
					if (blnFirstRunWizUsed==false)
					{
						// The icon set is applied only when the first-run wizard was not used.
						// Each recognised name sets the icon set and background colour settings
						// and then calls ChangeAppBar with the matching command. An unrecognised
						// name leaves both settings unchanged.
						switch (Jalnetro.ReadAndWrite.Licensing.Activation.GetDefaultIconSet())
						{
							case "professional":
								_settings.AppBar.ToolbarIconSet = "Professional";
								_settings.AppBar.optToolbarBackColour = "Gray";
								ChangeAppBar("Use Professional IconSet", false, this);
								break;
							case "fun":
								_settings.AppBar.ToolbarIconSet = "Fun";
								_settings.AppBar.optToolbarBackColour = "Gray";
								ChangeAppBar("Use Fun IconSet", false, this);
								break;
							case "clear style":
								_settings.AppBar.ToolbarIconSet = "Clear";
								_settings.AppBar.optToolbarBackColour = "Blue";
								ChangeAppBar("Use Clear Style IconSet", false, this);
								break;
							case "clear style color":
								_settings.AppBar.ToolbarIconSet = "Colour";
								_settings.AppBar.optToolbarBackColour = "Blue";
								ChangeAppBar("Use Clear Style Color IconSet", false, this);
								break;
						}
					}
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine("Error in method: " + e.ToString());
			}
		}

		/// <summary>
		/// Runs when the speech hook reports an open text reader. The message text comes from a
		/// localized resource key and the title from the application settings.
		/// </summary>
		void _SpeechHookListener_TextReaderOpenedMessage()
		{
			try
			{
				MessageBoxDialog message = new MessageBoxDialog();
				message.MessageText = CommonControls.Resources.Instance.GetLocalizedValue("TextReaderPleaseCloseTextReader");
				message.WindowTitle = _settings.ApplicationTitle;
				message.Show();
			}
			catch (Exception e)
			{
				Trace.WriteLine("Error in method: " + e.ToString());
			}
		}

		/// <summary>
		/// Returns the spelling option for ignoring mixed digits, or false if reading that setting
		/// throws.
		/// </summary>
		bool _hClass_SpellIgnoreNumbers()
		{
			try
			{
				return _settings.Spelling.optIgnoreMixedDigits;
			}
			catch (Exception e)
			{
				Trace.WriteLine("Error in method: " + e.ToString());
				return false;
			}
		}

		/// <summary>
		/// Runs the update synchronously on the WPF application's dispatcher, so the screenshot
		/// driver is touched only on that thread. An index equal to the fixed value tested below
		/// shows the speak button and clears all highlights. Any other index highlights that word
		/// in the colour named by the speech highlighting setting.
		/// </summary>
		void _SpeechHookListener_ScreenshotHightlightEvent(object sender, ScreenshotEventArgs EvArg)
		{
			try
			{
				System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
																 {
																	 // Yellow is only an initial value. The else branch
																	 // replaces it with the configured colour, and the
																	 // clear branch never uses it.
																	 Color _colHighlight = System.Drawing.Color.FromName("Yellow");
																	 
																	 if (EvArg.iHighlightWordIndex == 999999999)
																	 {
																		 Trace.WriteLine("ScreenShotDriver.Close();");
																		 _ScreenShotDriver.ShowSpeakButton();
																		 _ScreenShotDriver.ClearAllHighlights();
																	 }
																	 else
																	 {
																		 _colHighlight = Color.FromName(_settings.Speech.HighlightingBackColour);
																		 _ScreenShotDriver.HighLightWord(EvArg.iHighlightWordIndex, _colHighlight);
																	 }
																 }));
				
			}
			catch (Exception e)
			{
				Trace.WriteLine("Error in method : " + e.ToString());
			}
		}
		
		/// <summary>
		/// Sets both the bar's height and its minimum height to one button height, plus a
		/// tool-window caption, plus the frame border on both sides. Example: 48-pixel buttons, a
		/// 20-pixel caption and a 4-pixel border give 48 + 20 + 2 × 4 = 76.
		/// </summary>
		void SetAppBarSize()
		{
			try
			{
				_appbar.SetHeight = _toolbar.ButtonHeight + SystemInformation.ToolWindowCaptionHeight + SystemInformation.FrameBorderSize.Height * 2;
				_appbar.MinimumHeight = _toolbar.ButtonHeight + SystemInformation.ToolWindowCaptionHeight + SystemInformation.FrameBorderSize.Height * 2;
			}
			catch (Exception e)
			{
				Trace.WriteLine("Error in method : " + e.ToString());
			}
		}

		/// <summary>
		/// Moves the image dictionary form out of the docked bar's area on the primary monitor.
		/// Docked left, a form whose left edge is less than HorzDockSize moves to HorzDockSize + 1
		/// (dock 80, left 50 becomes 81). Docked right, a form whose right edge passes the screen
		/// width minus HorzDockSize moves to end one pixel before the bar (1920 wide, dock 80, form
		/// 400 gives left 1439). Docked top uses VertDockSize the same way, and any other edge
		/// leaves the form alone.
		/// </summary>
		void PositionImageDictionary(Form IDForm, Jalnetro.THControls.AppBarEdge edge)
		{
			switch (edge)
			{
				case Jalnetro.THControls.AppBarEdge.Left:
					if (IDForm.Left < _appbar.HorzDockSize)
					{
						IDForm.Left = (_appbar.HorzDockSize + 1);
					}
					break;
				case Jalnetro.THControls.AppBarEdge.Right:
					if ((IDForm.Left + IDForm.Width) > (SystemInformation.PrimaryMonitorSize.Width - _appbar.HorzDockSize))
					{
						IDForm.Left = SystemInformation.PrimaryMonitorSize.Width - _appbar.HorzDockSize - IDForm.Width - 1;
					}
					break;
				case Jalnetro.THControls.AppBarEdge.Top:
					if (IDForm.Top < _appbar.VertDockSize)
					{
						IDForm.Top = (_appbar.VertDockSize + 1);
					}
					break;
			}
		}

		/// <summary>
		/// Places the form at the top right of the primary monitor. It shifts left by the bar width
		/// when docked right, and down by the bar height when docked top. Example: a 1920-pixel
		/// screen, a 300-pixel form and a 60-pixel right bar give top 0 and left 1560.
		/// </summary>
		void StartUpPositionImageDictionary(Form IDForm)									//special case when starting up, to fix the ID png image starting in the wrong place
		{
			int x = 0;
			int y = 0;

			switch (_appbar.Edge)
			{
				case Jalnetro.THControls.AppBarEdge.Right:
					x = _appbar.Width;
					break;
				case Jalnetro.THControls.AppBarEdge.Top:
					y = _appbar.Height;
					break;
				default:
					break;
			}
						
			IDForm.Top = y;
			IDForm.Left = (SystemInformation.PrimaryMonitorSize.Width - (IDForm.Width + x));
		}

		/// <summary>
		/// Applies the saved toolbar options at load in this order: translucency, auto-hide, then
		/// the icon set.
		/// </summary>
		void LoadToolbarSettings()
		{
			try
			{
                // A bottom-docked bar (type 5) applies translucency at once, but only when
                // auto-hide is off. For any other dock type, a translucent setting only sets
                // _doTrans, which the anchor button consumes later when it moves the bar to the
                // bottom.
                if (_settings.AppBar.DockType == 5)		//5 is os/disposable session, so dont enable Translucency if you are using it
                {
                    if (_settings.AppBar.optToolbarAutoHide == false)
                    {
                        ChangeAppBar("Toggle Translucency", !_settings.AppBar.optToolbarTranslucent, this);
                    }
                }
                else
                    if (_settings.AppBar.optToolbarTranslucent == true)
                    {
                        _doTrans = true;
                    }

				// The toggle commands are given the negation of the stored option.
				ChangeAppBar("Toggle AutoHide", !_settings.AppBar.optToolbarAutoHide, this);

				// Icon set names are matched exactly, and both "Colour" and "Color" select the
				// colour style. Any other name makes no icon change.
				if (_settings.AppBar.ToolbarIconSet == "Professional")
				{
					ChangeAppBar("Use Professional IconSet", false, this);
				}
				else if (_settings.AppBar.ToolbarIconSet == "Fun")
				{
					ChangeAppBar("Use Fun IconSet", false, this);
				}
				else if (_settings.AppBar.ToolbarIconSet == "Clear")
				{
					ChangeAppBar("Use Clear Style IconSet", false, this);
				}
				else if ((_settings.AppBar.ToolbarIconSet == "Colour") || (_settings.AppBar.ToolbarIconSet == "Color"))
				{
					ChangeAppBar("Use Clear Style Color IconSet", false, this);
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine("Error in method : " + e.ToString());
			}
		}
		
		/// <summary>
		/// Rebuilds the toolbar layout for the proposed edge, which arrives as an int and is cast
		/// to AppBarEdge. Each edge acts only when the toolbar is not already in the matching dock
		/// style. Buttons are hidden while the dock style and size change and shown again
		/// afterwards, and the chosen edge is saved as DockType.
		/// </summary>
		void _appbar_AppBarDockChanged(int proposedState)
		{
			try
			{
				// Resetting the minimum width first stops the width forced by an earlier left dock
				// from carrying over; only the left case raises it again.
				_appbar.MinimumWidth = MINIMUM_WIDTH;
				switch ((Jalnetro.THControls.AppBarEdge)proposedState)
				{
					case Jalnetro.THControls.AppBarEdge.Left:
						if (!(_toolbar.DockStyle == THControls.DockType.Left))
						{
							_toolbar.setAllViewable();
							_toolbar.Alignment = THControls.AlignType.Begin;
							_toolbar.SetAllInVisible(true);
							_toolbar.DockStyle = THControls.DockType.Left;
							SetAppBarSize();
							// Left docking fixes both the minimum and the actual width to
							// HorzDockSize, so the bar is exactly one dock size wide.
							_appbar.MinimumWidth = this._appbar.HorzDockSize;
							_appbar.Width = this._appbar.MinimumWidth;
							_toolbar.SetAllInVisible(false);
							_appbar.Refresh();
							// When the toolbar accepts focus, the bar is focused and tab
							// keystrokes are sent with SendWait, which waits until they are
							// processed before docking continues. Left and top send two tabs;
							// right sends one.
							if (_toolbar.AllowFocus)
							{
								_appbar.Focus();
								SendKeys.SendWait("{TAB}{TAB}");
							}

							//position ID window if open
							_settings.AppBar.DockType = 0;
						}
						// Unlike in the right and top cases, these steps run on every left dock
						// request, even when the bar is already docked left. An open image
						// dictionary is repositioned and the realign timer restarted each time.
						// DoEvents lets pending window messages from the layout change run before
						// the form moves.
						Application.DoEvents();
						if (_imageDictionaryDialogOpen)
						{
							PositionImageDictionary(this.m_imageDictionaryForm, Jalnetro.THControls.AppBarEdge.Left);
						}
						_appbar.StartReAlignTimer();
						break;
					case Jalnetro.THControls.AppBarEdge.Right:
						if (!(_toolbar.DockStyle == THControls.DockType.Right))
						{
							_toolbar.setAllViewable();
							_toolbar.SetAllInVisible(true);
							_toolbar.DockStyle = THControls.DockType.Right;
							SetAppBarSize();
							_toolbar.SetAllInVisible(false);
							_appbar.Refresh();
							if (_toolbar.AllowFocus)
							{
								_appbar.Focus();
								SendKeys.SendWait("{TAB}");
							}
							//position ID window if open
							_settings.AppBar.DockType = 2;
							Application.DoEvents();
							if (_imageDictionaryDialogOpen)
							{
								PositionImageDictionary(this.m_imageDictionaryForm, Jalnetro.THControls.AppBarEdge.Right);
							}
							_appbar.StartReAlignTimer();
						}
						break;
					case Jalnetro.THControls.AppBarEdge.Top:
						if (!(_toolbar.DockStyle == THControls.DockType.Top))
						{
							_toolbar.SetAllInVisible(true);
							_toolbar.DockStyle = THControls.DockType.Top;
							SetAppBarSize();
							_toolbar.SetAllInVisible(false);
							_appbar.Refresh();
							if (_toolbar.AllowFocus)
							{
								_appbar.Focus();
								SendKeys.SendWait("{TAB}{TAB}");
							}
							//position ID window if open
							_settings.AppBar.DockType = 1;
							Application.DoEvents();
							if (_imageDictionaryDialogOpen)
							{
								PositionImageDictionary(this.m_imageDictionaryForm, Jalnetro.THControls.AppBarEdge.Top);
							}
							_appbar.StartReAlignTimer();
						}
						break;
					case Jalnetro.THControls.AppBarEdge.Bottom:
						// Bottom docking uses the OSSession dock style and runs only when that
						// style is not already set. Coming from the right dock, the same steps run
						// but without the extra Refresh. The width comes from the saved setting,
						// and a saved width below MINIMUM_WIDTH is raised to it.
						if (_toolbar.DockStyle != THControls.DockType.OSSession)
						{
							if (_toolbar.DockStyle == THControls.DockType.Right)
							{
								_toolbar.SetAllInVisible(true);
								_toolbar.DockStyle = THControls.DockType.OSSession;
								SetAppBarSize();
								_toolbar.SetAllInVisible(false);
								_toolbar.CheckUnviewable();
								if (ApplicationSettings.Instance.AppBar.Width < MINIMUM_WIDTH)
								{
									_appbar.Width = MINIMUM_WIDTH;
								}
								else
								{
									_appbar.Width = ApplicationSettings.Instance.AppBar.Width;	
								}
								// The net width is unchanged. The two assignments take the bar
								// through a width change even when it already had the target
								// width.
								_appbar.Width = _appbar.Width + 1;
								_appbar.Width = _appbar.Width - 1;
								_appbar.Focus();
							}
							else
							{
								_toolbar.SetAllInVisible(true);
								_toolbar.DockStyle = THControls.DockType.OSSession;
								SetAppBarSize();
								_toolbar.SetAllInVisible(false);
								_toolbar.CheckUnviewable();
								if (ApplicationSettings.Instance.AppBar.Width < MINIMUM_WIDTH)
								{
									_appbar.Width = MINIMUM_WIDTH;
								}
								else
								{
									_appbar.Width = ApplicationSettings.Instance.AppBar.Width;
								}
								// Same width change as in the branch for leaving the right dock.
								_appbar.Width = _appbar.Width + 1;
								_appbar.Width = _appbar.Width - 1;
								_appbar.Refresh();
								_appbar.Focus();
							}

							// The image dictionary is not repositioned for bottom docking.
							_settings.AppBar.DockType = 5;
							_appbar.StartReAlignTimer();
						}
						break;
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine("Error in method : " + e.ToString());
			}
		}

		/// <summary>
		/// Runs on every resize. The width is saved only when it is narrower than the screen width
		/// minus 120 pixels, so a bar close to full width does not overwrite the saved width that
		/// bottom docking restores. Example: on a 1920-pixel screen, 1700 is saved but 1850 is not.
		/// </summary>
		void _appbar_Resizing(object sender, System.EventArgs e)
		{
			_toolbar.DockStyle = _toolbar.DockStyle; 	//re-align toolbar !! ;-)
			_toolbar.CheckUnviewable();		//check that we still have all we need on the toolbar ...

			//inside parameters only !!!
			if (_appbar.Width < (_appbar.GetScreenBounds().Width - 120))
			{
				ApplicationSettings.Instance.AppBar.Width = _appbar.Width;
			}
		}

		/// <summary>
		/// The timer is started by each dock change through StartReAlignTimer. While the bar is on
		/// any other edge, a tick does nothing.
		/// </summary>
		void _appbar_ReAlignTimerTick()
		{
			// Only valid when docked right.
			if (_toolbar.DockStyle == THControls.DockType.Right)
			{
				_toolbar.ReAlign();
			}
		}

		/// <summary>
		/// _autoHideCheck works once: the first deactivation or mouse move after it is set turns
		/// AutoHide on and clears the flag, so later events do not set it again. The two handlers
		/// share the flag, so whichever fires first does the work.
		/// </summary>
		void _appbar_Deactivate(object sender, System.EventArgs e)
		{
			if (_autoHideCheck == true)
			{
				_autoHideCheck = false;
				_appbar.AutoHide = true;
			}
		}

		/// <summary>
		/// Same one-time check as the deactivate handler.
		/// </summary>
		private void _appbar_MouseMove(object sender, MouseEventArgs e)
		{
			if (_autoHideCheck == true)
			{
				_autoHideCheck = false;
				_appbar.AutoHide = true;
			}
		}

		/// <summary>
		/// Returns true for help clicks and for any click that passes the interaction and enabled
		/// checks, even if handling then throws. Returns false when interaction is not allowed or
		/// the tagged button is disabled.
		/// </summary>
		private bool _toolbar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			bool buttonClicked = false;
			try
			{
                // User help needs to be accessible in lockdown mode, so handle that separately

                if (!String.IsNullOrEmpty(e.ButtonDataContext.ButtonTag) && e.ButtonDataContext.ButtonTag.ToLower() == "help")
                {
                    // The help tag is compared case-insensitively here, while the tags handled
                    // below are matched exactly.
                    ClickButton(e.ButtonDataContext.ButtonTag,"");
                    return true;
                }

				if (!UserInteractionAllowed())
				{
					return false;
				}

				buttonClicked = true;

				string buttonTag = e.ButtonDataContext.ButtonTag;
				// A null or empty tag skips the enabled check. A null tag then does nothing in the
				// default case.
				if (!String.IsNullOrEmpty(buttonTag) && !_toolbar.getEnabled(buttonTag))
				{
					return false;
				}

				Boolean blnIsAutoHide = false;
				// Anchoring moves the bar to the bottom edge. The previous edge is kept as an int,
				// and the buttons are hidden while the edge, size and dock style change, then
				// shown again.
				if (buttonTag == "anchor")
				{
					int startUpState = (int)_appbar.Edge;
					_toolbar.SetAllInVisible(true);
					_appbar.Edge = Jalnetro.THControls.AppBarEdge.Bottom;
					SetAppBarSize();
					_appbar.UpdateBar();
					_toolbar.DockStyle = THControls.DockType.OSSession;
					_toolbar.SetAllInVisible(false);
					//if anchored left or right, force translucency off
					if (_doTrans)
					{
						// Clearing _doTrans means the translucency toggle deferred by
						// LoadToolbarSettings runs only once. The width is reset only when the
						// previous edge value was 0 or 2.
						_doTrans = false;
						ChangeAppBar("Toggle Translucency", (_settings.AppBar.optToolbarTranslucent == false), this);
						if ((startUpState == 0) || (startUpState == 2))
						{
							_appbar.SetWidth = MINIMUM_WIDTH;
							_appbar.UpdateBar();
						}
					}
				}
				else
				{
					switch (buttonTag)
					{
						case "buttonmenu":
							((THControls.ToolBarButton)sender).ToggleButton = true;
							((THControls.ToolBarButton)sender).Toggled = true;
							// The menu position depends on the dock style. Docked top or bottom,
							// the menu sits below the button; docked left, it sits at the button
							// width to the right; docked right, it sits at x 0, level with the
							// button. The button stays toggled during the BuildSideMenuEvent call
							// and is reset and unhighlighted afterwards.
							Point loc = new Point(0, 0);
							switch (_toolbar.DockStyle)
							{
								case THControls.DockType.Top:
								case THControls.DockType.OSSession:
									loc = new Point(((THControls.ToolBarButton)sender).Left, _toolbar.ButtonHeight);
									break;
								case THControls.DockType.Left:
									loc = new Point(_toolbar.ButtonWidth, ((THControls.ToolBarButton)sender).Top);
									break;
								case THControls.DockType.Right:
									loc = new Point(0, ((THControls.ToolBarButton)sender).Top);
									break;
							}
							// Auto-hide is switched off for the duration of the menu call and
							// switched back on only if it was on before, so the bar does not hide
							// during the call.
							if (this._appbar.AutoHide)
							{
								blnIsAutoHide = true;
								_appbar.AutoHide = false;
							}
							BuildSideMenuEvent.Invoke(this._toolbar, this._appbar.ThisAsWinForm, loc);
							if (blnIsAutoHide)
							{
								this._appbar.AutoHide = true;
							}
							((THControls.ToolBarButton)sender).Toggled = false;
							((THControls.ToolBarButton)sender).ToggleButton = false;
							((THControls.ToolBarButton)sender).setHighlight(false);
							break;
						// Same pattern for the main menu, using the button's data context instead
						// of the sender. Here auto-hide is suspended before the location is worked
						// out.
						case "jalnetro":
							e.ButtonDataContext.ToggleButton = true;
							e.ButtonDataContext.Toggled = true;
							Point mainMenuLocation = new Point(0, 0);
							if (this._appbar.AutoHide)
							{
								blnIsAutoHide = true;
								_appbar.AutoHide = false;
							}
							switch (_toolbar.DockStyle)
							{
								case THControls.DockType.Top:
								case THControls.DockType.OSSession:
									mainMenuLocation = new Point(e.ButtonDataContext.Left, this._toolbar.ButtonHeight);
									break;
								case THControls.DockType.Left:
									mainMenuLocation = new Point(_toolbar.ButtonWidth, e.ButtonDataContext.Top);
									break;
								case THControls.DockType.Right:
									mainMenuLocation = new Point(0, e.ButtonDataContext.Top);
									break;
							}
							DisplayMenuEvent.Invoke("testRig", this._appbar.ThisAsWinForm, mainMenuLocation);
							if (blnIsAutoHide)
							{
								this._appbar.AutoHide = true;
							}
							e.ButtonDataContext.Toggled = false;
							e.ButtonDataContext.ToggleButton = false;
							break;
						default:
							// Every other non-null tag is passed to ClickButton with an empty
							// second argument.
							if (buttonTag != null)
							{
								ClickButton(buttonTag, "");
							}
							break;
					}
				}
			}
			catch (Exception e2)
			{
				Trace.WriteLine("Error in method : " + e2.ToString());
			}
			return buttonClicked;
		}

		/// <summary>
		/// Calls the overload with true as its argument.
		/// </summary>
		private bool DialogsOnScreen()
		{
			return DialogsOnScreen(true);
		}
	}
}
