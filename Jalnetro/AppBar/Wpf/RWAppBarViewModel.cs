using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using CommonControls;
using Jalnetro.ReadAndWrite.ResourceDictionaries;
using Jalnetro.ReadAndWrite.UI;
using THControls;

namespace Jalnetro.AppBar.Wpf
{
	/// <summary>
	/// The toolbar's view model and, for the toolbar controller, its button bar: one AppBarButton
	/// per button of the settings, shown or hidden by the settings, the licence's exam and
	/// lock-down modes and the language. A click is handed to the controller through ButtonClick.
	/// </summary>
	public class RWAppBarViewModel : ObservableObject, IToolBarControl
	{
		/// <summary>
		/// The buttons left on the toolbar in lock-down mode: speech and screen masking.
		/// </summary>
		private static readonly string[] LockDownButtons = { "Play", "Pause", "Stop", "Rewind", "Forward", "ScreenMasking" };

		private readonly RWAppBar appBar;
		private readonly List<AppBarButton> buttons = new List<AppBarButton>();
		private readonly Dictionary<string, bool> toggled = new Dictionary<string, bool>();
		private AccountViewModel accountDataContext;
		private Visibility quickAccessVisibility = Visibility.Visible;
		private bool showSettingsAttentionIndicator;
		private bool showUpgradeAttentionIndicator;
		private bool useWorkplaceTheme;
		private string iconSetPath = string.Empty;
		private bool showTooltips = true;

		public event ToolBarButtonClickEventHandler ButtonClick;

		public event EventHandler DropClick;

		public RWAppBarViewModel(RWAppBar appBar)
		{
			this.appBar = appBar;
			appBar.buttonsControl.ItemsSource = buttons;

			// The bar's own buttons that have no handler in the window.
			appBar.SettingsButton.Click += (sender, e) => appBar.ToggleQuickSettings(false);
			appBar.HideToolbarButton.Click += (sender, e) => appBar.ToggleDiscoverableAppBar();
			appBar.ellipsisButton.Click += (sender, e) => { CheckUnviewable(); appBar.popExtraButtons.IsOpen = true; };
			appBar.shareButton.Click += (sender, e) => appBar.shareDetails.IsOpen = true;
			appBar.HelpButton.Click += (sender, e) => RaiseButtonClick("Help");
			appBar.accountButton.Click += (sender, e) =>
			{
				if (AccountDataContext.IsSignedIn)
					AccountDataContext.SignOut();
				else
					TriggerSign();
			};

			appBar.accountButton.SetBinding(ContentControl.ContentProperty, new Binding("AccountButtonText"));
			RW8.Core.FeatureNotifier.FeatureChangeNotifier.Instance.FeatureChanged += (featureName, status) => setVisible(featureName, status);
		}

		#region View model of the window

		public AccountViewModel AccountDataContext
		{
			get { return accountDataContext; }
			set
			{
				accountDataContext = value;
				RaisePropertyChangedEvent("AccountDataContext");
			}
		}

		public Visibility QuickAccessVisibility
		{
			get { return quickAccessVisibility; }
			set
			{
				quickAccessVisibility = value;
				RaisePropertyChangedEvent("QuickAccessVisibility");
			}
		}

		public bool ShowSettingsAttentionIndicator
		{
			get { return showSettingsAttentionIndicator; }
			set
			{
				showSettingsAttentionIndicator = value;
				RaisePropertyChangedEvent("ShowSettingsAttentionIndicator");
			}
		}

		public bool ShowUpgradeAttentionIndicator
		{
			get { return showUpgradeAttentionIndicator; }
			set
			{
				showUpgradeAttentionIndicator = value;
				RaisePropertyChangedEvent("ShowUpgradeAttentionIndicator");
			}
		}

		/// <summary>
		/// Asks the user to sign in; true when the licence check then lets the toolbar run.
		/// </summary>
		public bool TriggerSign()
		{
			return AccountDataContext != null && AccountDataContext.SignIn();
		}

		public void HideNotificationMessage()
		{
			appBar.txtNotification.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// The word banks window belongs to the toolbar controller; it opens it as for a button.
		/// </summary>
		public void RequestOpenWordBanksWindow()
		{
			RaiseButtonClick("WordBanks");
		}

		private void AppBar_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "ToolbarIconSet":
					IconSetPath = ApplicationSettings.Instance.AppBar.ToolbarIconSet;
					break;
				case "ToolbarIconSize":
				case "ShowText":
					SetButtonDefaultSizes();
					break;
				case "WorkplaceToolbarTheme":
					if (UseWorkplaceTheme)
						ResourceDictionaryManager.ToggleWorkplaceThemeButtons(ApplicationSettings.Instance.AppBar.WorkplaceTheme);
					break;
			}
		}

		#endregion

		#region Buttons

		/// <summary>
		/// The buttons are made from the settings on first use, once the settings are loaded.
		/// </summary>
		private List<AppBarButton> Buttons
		{
			get
			{
				if (buttons.Count == 0)
				{
					// The settings are loaded by now; the view model is made before they are.
					ShowSettingsAttentionIndicator = !ApplicationSettings.Instance.AppBar.SuppressSettingsIndicator;
					ShowUpgradeAttentionIndicator = !ApplicationSettings.Instance.AppBar.SuppressUpgradeIndicator;
					ApplicationSettings.Instance.AppBar.PropertyChanged += AppBar_PropertyChanged;
					foreach (thButton item in ApplicationSettings.Instance.AppBar.thButtons)
					{
						var button = new AppBarButton { ButtonTag = item.sName, Tag = item.sIconName, Visibility = item.sStatus ? Visibility.Visible : Visibility.Collapsed };
						button.Click += (sender, e) => RaiseButtonClick(((AppBarButton)sender).ButtonTag);
						buttons.Add(button);
					}
					appBar.buttonsControl.Items.Refresh();
					SetButtonDefaultSizes();
				}
				return buttons;
			}
		}

		private AppBarButton Find(string buttonTag)
		{
			return Buttons.FirstOrDefault(b => string.Equals(b.ButtonTag, buttonTag, StringComparison.OrdinalIgnoreCase));
		}

		private bool RaiseButtonClick(string buttonTag)
		{
			var dataContext = new ToolBarButtonDataContext
			{
				ButtonTag = buttonTag,
				ToggleButton = toggled.ContainsKey(buttonTag),
				Toggled = GetButtonToggleState(buttonTag)
			};
			var button = Find(buttonTag);
			if (button != null && button.IsVisible)
			{
				var position = button.TranslatePoint(new Point(0, 0), appBar);
				dataContext.Left = (int)position.X;
				dataContext.Top = (int)position.Y;
			}
			appBar.CloseExtraIconsPopup();
			return ButtonClick != null && ButtonClick(this, new RW8.ToolBarButtonClickEventArgs(dataContext));
		}

		private static bool IsFeatureSwitchedOn(string buttonTag)
		{
			return ApplicationSettings.Instance.AppBar.thButtons.Any(b => b.sName == buttonTag && b.sStatus);
		}

		public int Count => Buttons.Count;

		public object SyncRoot => buttons;

		public bool IsSynchronized => false;

		public void CopyTo(Array array, int index)
		{
			((ICollection)Buttons).CopyTo(array, index);
		}

		public IEnumerator GetEnumerator()
		{
			return Buttons.GetEnumerator();
		}

		public string getText(int index)
		{
			return Buttons[index].ButtonTag;
		}

		public bool getFeatureSetEnabled(int index)
		{
			return IsFeatureSwitchedOn(Buttons[index].ButtonTag);
		}

		/// <summary>
		/// A tag with no toolbar button, such as the word banks request, is never disabled.
		/// </summary>
		public bool getEnabled(string buttonTag)
		{
			var button = Find(buttonTag);
			return button == null || button.IsEnabled;
		}

		public void setEnabled(string buttonTag, bool enabled)
		{
			var button = Find(buttonTag);
			if (button != null)
				button.IsEnabled = enabled;
		}

		public bool getPressed(string buttonTag)
		{
			return GetButtonToggleState(buttonTag);
		}

		public void setPressed(string buttonTag, bool pressed)
		{
			ChangeButtonToggleState(pressed, buttonTag, true);
		}

		public void setVisible(int index, bool visible, bool realign = true)
		{
			Buttons[index].Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
			if (realign)
				ReAlign();
		}

		public void setVisible(string buttonTag, bool visible)
		{
			var index = Buttons.IndexOf(Find(buttonTag));
			if (index >= 0)
				setVisible(index, visible);
		}

		/// <summary>
		/// Shows every button the user has switched on.
		/// </summary>
		public void setAllViewable()
		{
			foreach (var button in Buttons)
				button.Visibility = IsFeatureSwitchedOn(button.ButtonTag) ? Visibility.Visible : Visibility.Collapsed;
			ReAlign();
		}

		public void SetAllInVisible(bool hide)
		{
			appBar.buttonsControl.Visibility = hide ? Visibility.Hidden : Visibility.Visible;
		}

		/// <summary>
		/// The buttons that no longer fit on the bar are offered in the overflow pop-up.
		/// </summary>
		public void CheckUnviewable()
		{
			appBar.ClearButtons();
			foreach (var button in Buttons.Where(b => b.Visibility == Visibility.Visible && !b.IsTabStop))
			{
				var overflowButton = new AppBarButton { ButtonTag = button.ButtonTag, Content = button.ButtonTag, ToolTip = button.ToolTip };
				overflowButton.Click += (sender, e) => RaiseButtonClick(((AppBarButton)sender).ButtonTag);
				appBar.AddButton(overflowButton, false);
			}
		}

		public void ReAlign()
		{
			appBar.UpdateLayout();
			// Before the window is loaded the buttons have no panel yet.
			if (appBar.IsLoaded && appBar.ButtonsControlPanel != null)
				appBar.SetButtonScrollerClipArea(appBar.Edge == AppBarEdges.Left || appBar.Edge == AppBarEdges.Right
					? System.Windows.Forms.ScrollOrientation.VerticalScroll
					: System.Windows.Forms.ScrollOrientation.HorizontalScroll);
			CheckUnviewable();
		}

		public void RelignAllButtons()
		{
			ReAlign();
		}

		public void ChangeButtonToggleState(bool toggled, string buttonTag, bool refresh)
		{
			this.toggled[buttonTag] = toggled;
			var button = Find(buttonTag);
			if (button != null)
				button.Background = toggled ? (Brush)appBar.FindResource("MainColor") : Brushes.Transparent;
		}

		public bool GetButtonToggleState(string buttonTag)
		{
			bool state;
			return toggled.TryGetValue(buttonTag, out state) && state;
		}

		public void Toggle(string buttonTag, bool toggled)
		{
			ChangeButtonToggleState(toggled, buttonTag, true);
		}

		#endregion

		#region Layout

		public DockType DockStyle
		{
			get
			{
				switch (appBar.Edge)
				{
					case AppBarEdges.Left:
						return DockType.Left;
					case AppBarEdges.Right:
						return DockType.Right;
					case AppBarEdges.Top:
						return DockType.Top;
					case AppBarEdges.Bottom:
						return DockType.Bottom;
					default:
						return DockType.OSSession;
				}
			}
			// The window's edge is the dock; setting the style only lays the buttons out again.
			set { ReAlign(); }
		}

		public AlignType Alignment { get; set; }

		public ButtonSizeType ButtonSize
		{
			get
			{
				ButtonSizeType size;
				return Enum.TryParse(ApplicationSettings.Instance.AppBar.ToolbarIconSize, true, out size) ? size : ButtonSizeType.Medium;
			}
		}

		public int ButtonHeight => (int)(Buttons.FirstOrDefault()?.Height ?? 0);

		public int ButtonWidth => (int)(Buttons.FirstOrDefault()?.Width ?? 0);

		/// <summary>
		/// The toolbar's buttons have no drop-down part.
		/// </summary>
		public int ButtonMenuWidth => 0;

		public bool AllowFocus
		{
			get { return Buttons.All(b => b.Focusable); }
			set
			{
				foreach (var button in Buttons)
					button.Focusable = value;
			}
		}

		/// <summary>
		/// The icon set; its icons come from the set's resource dictionary.
		/// </summary>
		public string IconSetPath
		{
			get { return iconSetPath; }
			set
			{
				iconSetPath = value;
				ResourceDictionaryManager.SetToolbarIconSet(ApplicationSettings.Instance.AppBar.ToolbarIconSet);
				SetButtonDefaultSizes();
			}
		}

		/// <summary>
		/// Switches the theme dictionaries between the education and the workplace look.
		/// </summary>
		public bool UseWorkplaceTheme
		{
			get { return useWorkplaceTheme; }
			set
			{
				useWorkplaceTheme = value;
				ResourceDictionaryManager.LoadXamlResourceDefaults(value);
				if (value)
					ResourceDictionaryManager.ToggleWorkplaceThemeButtons(ApplicationSettings.Instance.AppBar.WorkplaceTheme);
				SetButtonDefaultSizes();
			}
		}

		public void SetAllImages(bool small)
		{
			SetToolBarSize(small ? ToolBarControl.AppBarSize.smalll : ToolBarControl.AppBarSize.large);
		}

		public void SetAllTooltips(bool show)
		{
			showTooltips = show;
			SetButtonDefaultSizes();
		}

		public void SetButtonTooltip(string buttonTag, string tooltip)
		{
			var button = Find(buttonTag);
			if (button != null)
				button.ToolTip = tooltip;
		}

		public void SetToolBarSize(ToolBarControl.AppBarSize size)
		{
			var iconSize = size == ToolBarControl.AppBarSize.smalll ? 24 : size == ToolBarControl.AppBarSize.medium ? 32 : 40;
			LayOutButtons(iconSize, size == ToolBarControl.AppBarSize.largeText);
		}

		/// <summary>
		/// Lays the buttons out at the size and with the text the settings ask for.
		/// </summary>
		public void SetButtonDefaultSizes()
		{
			var iconSize = ButtonSize == ButtonSizeType.Small ? 24 : ButtonSize == ButtonSizeType.Medium ? 32 : 40;
			LayOutButtons(iconSize, ApplicationSettings.Instance.AppBar.ShowText);
		}

		/// <summary>
		/// Each button shows its icon (the blank placeholder when the icon set has none) and,
		/// when asked, its name in the current language.
		/// </summary>
		private void LayOutButtons(int iconSize, bool showText)
		{
			foreach (var button in Buttons)
			{
				var name = Resources.Instance.GetLocalizedValue("Toolbar" + button.ButtonTag);
				var icon = new Image
				{
					Width = iconSize,
					Height = iconSize,
					Source = (appBar.TryFindResource(button.Tag as string) ?? appBar.TryFindResource("BlankIcon")) as ImageSource
				};
				var content = new StackPanel();
				content.Children.Add(icon);
				if (showText)
					content.Children.Add(new TextBlock { Text = name, FontSize = 10, HorizontalAlignment = HorizontalAlignment.Center });
				button.Content = content;
				button.Width = iconSize + 16;
				button.Height = iconSize + (showText ? 28 : 12);
				button.ToolTip = showTooltips ? name : null;
			}
		}

		#endregion

		#region Modes

		public void SpellCheckButtonState(bool showCheckIt)
		{
			setVisible("Spell", !showCheckIt && IsFeatureSwitchedOn("Spell"));
			setVisible("CheckIt", showCheckIt && IsFeatureSwitchedOn("CheckIt"));
		}

		/// <summary>
		/// In exam mode a button stays only while its exam feature (ToolbarX for button X) is on.
		/// </summary>
		public void SetButtonStatesForExamMode()
		{
			if (!ApplicationSettings.Instance.AppBar.ExamMode)
				return;
			foreach (var button in Buttons)
			{
				var feature = ApplicationSettings.Instance.AppBar.FeatureItems.FirstOrDefault(f => f.sUIName == "Toolbar" + button.ButtonTag);
				if (feature != null && !feature.sStatus)
					button.Visibility = Visibility.Collapsed;
			}
			ReAlign();
		}

		public void SetButtonStateForLockDownMode()
		{
			foreach (var button in Buttons.Where(b => !LockDownButtons.Contains(b.ButtonTag)))
				button.Visibility = Visibility.Collapsed;
			ReAlign();
		}

		public void HideSpecificFeaturesForLanguages()
		{
			var language = ApplicationSettings.Instance.AppBar.Language;
			foreach (var button in Buttons.Where(b => LanguageRestriction.GetInstance().IsFeatureLanguageRestricted(b.ButtonTag.ToLower(), language)))
				button.Visibility = Visibility.Collapsed;
			ReAlign();
		}

		/// <summary>
		/// Closes every window but the toolbar, settings included.
		/// </summary>
		public void CloseAllOpenWindows()
		{
			appBar.CloseSettingsWindow();
			foreach (Window window in Application.Current.Windows.Cast<Window>().ToList())
			{
				if (window != appBar)
					window.Close();
			}
		}

		public void ToolbarSetFocus()
		{
			appBar.ToolbarSetFocus();
		}

		#endregion
	}
}
