/*
 * Hosts a toolbar window that docks to a screen edge or floats, rebuilding its layout for each
 * edge, clipping buttons that do not fit behind an ellipsis button, and letting a docked bar
 * collapse to a draggable tab. The base class reports edge changes through EdgeChanging, which
 * picks one of the Docked* layout methods, saves the dock type in application settings and then
 * queues a notice of the reserved screen strip to a WindowMessageCoordinator. The constructor
 * starts that coordinator, OtherAppStatusChanged switches sendDockMessages on and off, and the
 * Closing handler stops and disposes it. The tab's place is kept in discoverabilityTabPosition as
 * a fraction of the window size; it is seeded from settings or 0.75, updated while the tab is
 * dragged and saved when the mouse is released. IMyAppBar members are mapped onto WPF window
 * properties, and several of them return fixed values.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Documents;
using Jalnetro.AppBar.Wpf.Settings;
using Jalnetro.AppBar.Wpf.Settings.Windows;
using Jalnetro.ReadAndWrite;
using Jalnetro.ReadAndWrite.Licensing;
using Jalnetro.ReadAndWrite.UI;
using Jalnetro.THControls;
using Jalnetro_Presentation_Services;
using Jalnetro_Presentation_Services.Common_Dialogs;
using Jalnetro.WindowMessageCoordination;
using Jalnetro.WindowMessageCoordination.Models;
using RW8;
using Uri = System.Uri;
using HighlightingEngine = Highlighter.FunctionBank;

namespace Jalnetro.AppBar.Wpf
{
	public partial class RWAppBar : WPFAppBarWindow, IMyAppBar, IDisposable
	{
		/// <summary>
		/// Thickness of the floating bar's drop shadow in device-independent units. DockedNone uses
		/// it as the right and bottom margin of ShadowBorder and MainBorder and shifts the options
		/// menu by the same amount.
		/// </summary>
		internal const int AB_SHADOWDEPTH = 8;

		/// <summary>
		/// Link to the peer application. It is null when construction failed and after the window
		/// closes, so every use here checks for null, and most uses also check IsRunning.
		/// </summary>
		private WindowMessageCoordinator _windowPositionCoordinator;
		/// <summary>
		/// Set when the tab's more menu is pressed, so that the Grid_PreviewMouseUp that follows
		/// does not treat the press as a toggle click. That handler clears the flag again.
		/// </summary>
		private bool moreMenuClicked;
		/// <summary>
		/// Holds the last IsRunning value reported by OtherAppStatusChanged. The notice queued by
		/// EdgeChanging is sent only while this is true.
		/// </summary>
		private bool sendDockMessages;
		private Matrix transformMatrix;
		/// <summary>
		/// Created on demand by several methods and set back to null by settingsWindow_Closed, so
		/// the next request builds a fresh window instead of reusing a closed one.
		/// </summary>
		private SettingsWindow settingsWindow;
		/// <summary>
		/// Tab position as a fraction of the window width (top and bottom edges) or height (left
		/// and right edges). It stays null until SetDiscoverabilityTabPosition or the Closing
		/// handler seeds it from settings, with 0.75 used when no setting exists.
		/// </summary>
		private double? discoverabilityTabPosition;
		private DiscoverabilityTabAnimation discoverabilityTabAnimation;
		/// <summary>
		/// Fetched lazily from HighlightingEngine.Instance in ToggleQuickSettings. Its
		/// QuickAccessToggle follows whether that method last opened the options menu.
		/// </summary>
		private HighlightingEngine _hClass;
		/// <summary>
		/// Created by Initialise. LoadQuickSettings dereferences it, so Initialise has to run
		/// before ToggleQuickSettings opens the menu.
		/// </summary>
		private SettingsControl quickSettings;
		/// <summary>
		/// Press point relative to the tab grid. It is non-null only between Grid_PreviewMouseDown
		/// and Grid_PreviewMouseUp, and Grid_PreviewMouseMove ignores movement while it is null.
		/// </summary>
		private System.Windows.Point? dragStart;
		/// <summary>
		/// The same press point relative to the whole window. The 10-unit drag threshold in
		/// Grid_PreviewMouseMove is measured from it.
		/// </summary>
		private System.Windows.Point? dragStartAbsolute;
		/// <summary>
		/// Becomes true once a tab drag has moved at least 10 units. This tells Grid_PreviewMouseUp
		/// that the gesture was a drag and not a click.
		/// </summary>
		private bool toggleMoved;
		private bool _showAccessKey;
		private IntPtr lastTargetWindow = IntPtr.Zero;
		/// <summary>
		/// Starts as Top. Only DockedLeft, DockedRight, DockedTop and DockedBottom change it, so a
		/// floating bar keeps the last docked edge. The tab animation receives this value as its
		/// direction.
		/// </summary>
		private DockPosition toolbarDockPosition = DockPosition.Top;
		private string _firstKey = string.Empty;

        #region Public properties
        /// <summary>
        /// Registered without metadata, so the value is null until it is set. The colour is held as
        /// a string, not as a Brush.
        /// </summary>
        public static readonly DependencyProperty AppBarBackgroundColorProperty = DependencyProperty.Register("AppBarBackgroundColor", typeof(string), typeof(RWAppBar));
        public static readonly DependencyProperty AppBarIconColorProperty = DependencyProperty.Register("AppBarIconColor", typeof(string), typeof(RWAppBar));
        public bool TranslucentWhenUnused { get => false; set { /* not used */ } }

        public string AppBarBackgroundColor
        {
            get => (string)GetValue(AppBarBackgroundColorProperty);
            set => SetValue(AppBarBackgroundColorProperty, value);
        }
        public string AppBarIconColor
        {
            get => (string)GetValue(AppBarIconColorProperty);
            set => SetValue(AppBarIconColorProperty, value);
        }

		/// <summary>
		/// Searches the visual tree depth-first for the first ItemsPresenter under buttonsControl
		/// and returns that presenter's first child if it is a Panel, otherwise null. The items
		/// template must already be applied, or GetChild receives null.
		/// </summary>
		public Panel ButtonsControlPanel => VisualTreeHelper.GetChild(FindVisualChild<ItemsPresenter>(buttonsControl), 0) as Panel;
        #endregion

        #region Events
        public event SimpleDelegate ReAlignTimerTick;
        public event EventHandler Deactivate;
        public event System.Windows.Forms.MouseEventHandler MouseMove;
        public event DockEventHandler AppBarDockChanged;
        public event EventHandler Resizing;
        #endregion

        /// <summary>
        /// The setter writes the field only when the value differs from the current one.
        /// </summary>
        internal DockPosition ToolbarDockPosition
        {
            get => toolbarDockPosition;
            set
            {
                if (toolbarDockPosition != value)
                    toolbarDockPosition = value;
            }
        }

		public RWAppBar()
		{
			InitializeComponent();
			// Looks up the Window style explicitly, because an implicit style keyed by
			// typeof(Window) does not apply by itself to a class derived from Window.
			Style = (Style)FindResource(typeof(Window));
			// A size change in either the container or the items control recomputes which buttons
			// fit and where the clip ends.
			buttonsContainer.SizeChanged += stkButtonsPanel_SizeChanged;
			buttonsControl.SizeChanged += stkButtonsPanel_SizeChanged;
			MouseLeftButtonUp += RWAppBar_MouseLeftButtonUp;
			// The animation works on the tab's inner panel and is given the tab height as its
			// size.
			discoverabilityTabAnimation = new DiscoverabilityTabAnimation(DiscoverabilityTabInnerPanel, JigsawTab.Height);

			// Initialize WindowMessageCoordinator for RWAppBar
			try
			{
				// The name string identifies this side to the coordinator. If construction or
				// Start throws, the error is only traced. The field can then be null or hold a
				// coordinator that did not start, which is why later callers test both null and
				// IsRunning.
				_windowPositionCoordinator = new WindowMessageCoordinator("ExamWritePad");
				_windowPositionCoordinator.Start();
				_windowPositionCoordinator.OtherAppStatusChanged += OnOtherAppStatusChanged;
				Trace.WriteLine("WindowMessageCoordinator: Initialized in RWAppBar");
			}
			catch (Exception ex)
			{
				Trace.WriteLine("WindowMessageCoordinator: Failed to initialize - " + ex);
			}
		}

		/// <summary>
		/// Runs when the peer application starts or stops. When the peer comes up, the current edge
		/// is sent at once, so the peer does not wait for the next dock change. When it stops,
		/// sending is switched off and nothing is sent.
		/// </summary>
		private void OnOtherAppStatusChanged(object sender, AppStatusChangedEventArgs e)
		{
			sendDockMessages = e.IsRunning;

            if (_windowPositionCoordinator != null && _windowPositionCoordinator.IsRunning && sendDockMessages)
            {
                // Notify with current edge and bounds
                var dockEdge = ConvertWpfEdgeToDockEdge(Edge);
                NotifyWindowPositionChanged(dockEdge);
            }

			Trace.WriteLine("WindowMessageCoordinator: OnOtherAppStatusChanged");
		}

		/// <summary>
		/// Losing activation, for example when the user clicks another application, hides the
		/// options menu if it is open.
		/// </summary>
		protected override void OnDeactivated(EventArgs e)
		{
			base.OnDeactivated(e);
			if (OptionsMenuControl.Visibility == Visibility.Visible)
			{
				OptionsMenuControl.Visibility = Visibility.Hidden;
			}
		}

		/// <summary>
		/// Ends the drag state that ContentPanel_MouseLeftButtonDown sets before DragMove.
		/// </summary>
		private void RWAppBar_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			IsDragging = false;
        }

        /// <summary>
        /// Creates the native window handle without showing the window.
        /// </summary>
        public void EnsureHandle()
		{
			new WindowInteropHelper(this).EnsureHandle();
		}

		public void UpdateBar()
		{
			// do nothing here
		}

		public bool IsDocked => Edge != AppBarEdges.Float && Edge != AppBarEdges.Unknown;

		/// <summary>
		/// Safe to call more than once: the settings control is built only the first time.
		/// </summary>
		public void Initialise()
		{
			if (quickSettings == null)
				quickSettings = new SettingsControl();
		}

		/// <summary>
		/// Share of the window height taken by ExtraBarContent, for example 40 / 50 = 0.8. Before
		/// the first layout both values are 0 and the result is NaN.
		/// </summary>
		protected override double DockedHeightRatio()
		{
			return ExtraBarContent.ActualHeight / ActualHeight;
		}

		protected override double DockedWidthRatio()
		{
			return ExtraBarContent.ActualWidth / ActualWidth;
		}

		/// <summary>
		/// Only buttons meant for the overflow panel are added. A call with addToMainBar set to
		/// true changes nothing.
		/// </summary>
		public void AddButton(Control button, bool addToMainBar)
		{
			if (!addToMainBar)
				stkHiddenButtonsPanel.Children.Add(button);
		}

		/// <summary>
		/// Returns the first hidden button whose ButtonTag matches. It returns null when the
		/// overflow popup is closed, even if such a button exists. Every child of
		/// stkHiddenButtonsPanel must be an AppBarButton, because the loop casts each one.
		/// </summary>
		public AppBarButton GetButtonFromHiddenButtonsStackPanel(string buttonTag)
		{
			AppBarButton appBtn = null;
			if (popExtraButtons.IsOpen)
			{
				foreach (AppBarButton button in stkHiddenButtonsPanel.Children)
				{
					if(button.ButtonTag == buttonTag)
					{
						appBtn = button;
						break;
					}
				}
			}
			return appBtn;
		}

		public void ClearButtons()
		{
			stkHiddenButtonsPanel.Children.Clear();
		}

		public System.Windows.Forms.Form ThisAsWinForm => null;

        #region Window position

		/// <summary>
		/// Hides Window.Top with an int version. Reading truncates, so a Top of 10.7 reads as 10.
		/// </summary>
		public int Top
		{
			get => (int)base.Top;

            set => base.Top = value;
        }

		public int Left
		{
			get => (int)base.Left;

            set => base.Left = value;
        }

		/// <summary>
		/// Built from the truncated Left and Top. Setting it assigns Left and then Top, so the
		/// window moves in two steps.
		/// </summary>
		public System.Drawing.Point Location
		{
			get => new System.Drawing.Point(Left, Top);

            set
			{
				Left = value.X;
				Top = value.Y;
			}
		}

		public bool AllowTransparency
		{
			get => AllowsTransparency;

            set {
			// do nothing here
			}
		}

		public int Width
		{
			get => (int)base.Width;

            set => base.Width = value;
        }

		public int Height
		{
			get => (int)base.Height;

            set => base.Height = value;
        }

		public string Text
		{
			get => Title;

            set => Title = value;
        }

		/// <summary>
		/// Returns the base class's windowHandle field, not a handle looked up through
		/// WindowInteropHelper.
		/// </summary>
		public IntPtr Handle => windowHandle;
        #endregion


        #region Interface that isn't implemented
        System.Drawing.Color IMyAppBar.GradientColor1
		{
			get => throw new NotImplementedException();

            set => throw new NotImplementedException();
        }

		System.Drawing.Color IMyAppBar.GradientColor2
		{
			get => throw new NotImplementedException();

            set => throw new NotImplementedException();
        }

		public bool UseGradient { get => false; set { /* not used */ } }
        #endregion

        #region Interface calls that we don't use on this implementation
        DockFlags IMyAppBar.DockOptions
		{
			get => throw new NotImplementedException();

            set => throw new NotImplementedException();
        }
		#endregion

		/// <summary>
		/// Full pixel bounds, including any taskbar area, of the monitor that holds the largest
		/// part of the window.
		/// </summary>
		public System.Drawing.Rectangle GetScreenBounds()
		{
			return System.Windows.Forms.Screen.FromHandle(windowHandle).Bounds;
		}

		/// <summary>
		/// Marks the window for re-rendering on the next layout pass.
		/// </summary>
		public void Refresh()
		{
			InvalidateVisual();
		}

		public double DPIRatio { get; set; }

		/// <summary>
		/// Through IMyAppBar the bar always reports being topmost and not auto-hiding, and
		/// assignments are ignored.
		/// </summary>
		bool IMyAppBar.AlwaysOnTop
		{
			get => true;
			set {
			// do nothing here
			}
		}

		bool IMyAppBar.AutoHide
		{
			get => false;
			set {
			// do nothing here
			}
		}

		/// <summary>
		/// The interface always reports Floating, whatever the real edge is. Code that needs the
		/// actual dock edge must use Edge or IsDocked.
		/// </summary>
		AppBarEdge IMyAppBar.Edge
		{
			get
			{
				return AppBarEdge.Floating;
			}
			set {
			// do nothing here
			}
		}

		/// <summary>
		/// Through the interface, the dock sizes and size increments read as 100 and ignore
		/// assignments.
		/// </summary>
		int IMyAppBar.HorzDockSize { get => 100; set { /* not used */ } }
        int IMyAppBar.HorzSizeInc { get => 100; set { /* not used */ } }
        /// <summary>
        /// These auto-properties store values only for interface callers and are not linked to the
        /// window's MinHeight or MinWidth.
        /// </summary>
        int IMyAppBar.MinimumHeight {get; set; }
        int IMyAppBar.MinimumWidth { get; set; }
        /// <summary>
        /// Reports the current rendered height, truncated to an int.
        /// </summary>
        int IMyAppBar.SetHeight { get => (int)ActualHeight; set { /* not used */}
        }

		int IMyAppBar.SetWidth {
			get => (int)ActualWidth;

            set {
			// do nothing here
			}
		}

		bool IMyAppBar.TranslucentWhenUnused { get => false; set { /* not used */ } }
        bool IMyAppBar.UseGradient { get => false; set { /* not used */ } }
        bool IMyAppBar.UsingScreenMasking {get; set; }
        int IMyAppBar.VertDockSize { get => 100; set { /* not used */ } }
        int IMyAppBar.VertSizeInc { get => 100; set { /* not used */ } }

		bool IMyAppBar.Visible
		{
			get => throw new NotImplementedException();

            set => throw new NotImplementedException();
        }

		System.Drawing.Color IMyAppBar.BackColor
		{
			get => throw new NotImplementedException();

            set => throw new NotImplementedException();
        }

		System.Drawing.Point IMyAppBar.Location
		{
			get => new System.Drawing.Point(Left, Top);

            set
			{
				Left = value.X;
				Top = value.Y;
			}
		}

		/// <summary>
		/// This auto-property has its own backing field, separate from the public DPIRatio. A value
		/// set through the interface is not seen through the class, and the reverse is also true.
		/// </summary>
		double IMyAppBar.DPIRatio { get; set; }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// do nothing here
		}

		#region Buttons
		private void closeButton_Click(object sender, RoutedEventArgs e)
		{
			CloseReadAndWrite();
		}

		/// <summary>
		/// In lockdown mode the user must confirm, and any answer other than Yes keeps the bar
		/// open. Close raises Closing, and AppBarWindow_Closing then stops the coordinator and
		/// closes the settings window.
		/// </summary>
		private void CloseReadAndWrite()
		{
			if (ApplicationSettings.Instance.AppBar.LockDownMode)
			{
				var dialog = new MessageBoxYesNo
				{
					MessageText = CommonControls.Resources.Instance.GetLocalizedValue(
						"LockDownCloseWarning"),
					WindowTitle = ApplicationSettings.Instance.ApplicationTitle
				};
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.Yes)
				{
					// do not close
					return;
				}
			}
			this.Close();
		}

		private void OptionsButton_Click_1(object sender, RoutedEventArgs e)
		{
			// NaN returns the menu height to automatic sizing from its content.
			OptionsMenuControl.Height = double.NaN;
		}

        /// <summary>
        /// Requires quickSettings to exist (see Initialise). The control shows its quick view
        /// before it is placed in the menu's content host.
        /// </summary>
        private void LoadQuickSettings()
        {
			quickSettings.ShowQuickSettings();
			QuickSettingsContentControl.Content = quickSettings;			
		}

		/// <summary>
		/// Toggles between the expanded bar and the collapsed tab and sends an analytics event:
		/// Down when opening, Up when collapsing. ToggleDiscoverableAppBar changes visibility only
		/// when the bar is docked, but the event is still sent when the bar floats.
		/// </summary>
		private void AppBarButton_Click(object sender, RoutedEventArgs e)
		{
			if (MainGrid.Visibility == Visibility.Collapsed)
			{
				// The handler is joined once, however often the bar is opened from the collapsed state.
				ApplicationSettings.Instance.AppBar.PropertyChanged -=
					AppBar_PropertyChanged;
				ApplicationSettings.Instance.AppBar.PropertyChanged +=
					AppBar_PropertyChanged;

				// Outside exam mode the bar opens only when TriggerSign returns true. In exam mode
				// that check is skipped and the bar opens.
				var vm = (RWAppBarViewModel)DataContext;
				if (!ApplicationSettings.Instance.AppBar.ExamMode && !vm.TriggerSign())
				{
					return;
				}

				ToggleDiscoverableAppBar();
				Analytics.Analytics.Send(
					$"Toolbar - {Analytics.Analytics.EventAction.Trigger.ToString()} - Down",
					1);
			}
			else
			{
				ToggleDiscoverableAppBar();
				Analytics.Analytics.Send(
					$"Toolbar - {Analytics.Analytics.EventAction.Trigger.ToString()} - Up",
					1);
			}
		}

		/// <summary>
		/// The subscription stays after the bar opens, so MarketSelected changes made while the bar
		/// is expanded fall through without effect.
		/// </summary>
		private void AppBar_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A market selection made while the bar is collapsed opens it and sends the Down event.
			if (e.PropertyName == "MarketSelected"
			    && MainGrid.Visibility == Visibility.Collapsed)
			{
				ToggleDiscoverableAppBar();
				Analytics.Analytics.Send(
					$"Toolbar - {Analytics.Analytics.EventAction.Trigger.ToString()} - Down",
					1);
			}
		}

		/// <summary>
		/// Reads the licence fresh on every call and opens or collapses the bar only when the
		/// licence does not mark an unlicensed user.
		/// </summary>
		private void CheckMarketplace()
		{
			var licence = new RWLicence();
			licence.Load();
			if (!MarketDiscovery.IsUnlicencedUser(licence))
			{
				ToggleDiscoverableAppBar();
			}
		}

		/// <summary>
		/// DragMove keeps control until the button is released and throws if the left button is not
		/// down, hence the check. IsDragging is cleared again in RWAppBar_MouseLeftButtonUp.
		/// </summary>
		private void ContentPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				UnknownUserMoreMenu.IsOpen = false;
				IsDragging = true;
				DragMove();
			}
		}

		private void SetButtonScrollerClipArea()
		{
			// Left and right edges stack buttons vertically. Every other edge, including Float and
			// Unknown, lays them out horizontally.
			SetButtonScrollerClipArea(Edge == AppBarEdges.Left || Edge == AppBarEdges.Right ? System.Windows.Forms.ScrollOrientation.VerticalScroll : System.Windows.Forms.ScrollOrientation.HorizontalScroll);
		}

		/// <summary>
		/// Walks the visible buttons from the scroll offset (used as an index), adding each
		/// button's size plus margins while the total fits within the container minus the second
		/// window icon's space. From the first button that fails, the rest are marked hidden.
		/// Example: container 300 wide, icon space 40, buttons 50 wide with margins 2 and 2, so 54
		/// each. Totals 54, 108, 162 and 216 fit within 260. The fifth would reach 270, so it and
		/// any later buttons lose their tab stop, the clip ends at 216 and the ellipsis button is
		/// shown.
		/// </summary>
		public void SetButtonScrollerClipArea(System.Windows.Forms.ScrollOrientation orientation)
		{
			var start = orientation == System.Windows.Forms.ScrollOrientation.HorizontalScroll ? (int)buttonScroller.HorizontalOffset : (int)buttonScroller.VerticalOffset;
			double offset = 0;
			var hiding = false;
			var panel = ButtonsControlPanel;
			double windowIconWidthSpace = 0;
			double windowIconHeightSpace = 0;
			// IsVisible is true only when the icon is actually rendered, so a collapsed icon
			// reserves no space.
			if (windowIcon2.IsVisible)
			{
				windowIconWidthSpace = windowIcon2.Margin.Left + windowIcon2.ActualWidth + windowIcon2.Margin.Right;
				windowIconHeightSpace = windowIcon2.Margin.Top + windowIcon2.ActualHeight + windowIcon2.Margin.Bottom;
			}
			for (var i = start; i < panel.Children.Count; i++)
			{
				var button = (Control)panel.Children[i];

				// Buttons that are not visible take no space and keep their current IsTabStop.
				// Buttons before the start index are not touched either.
				if (button.Visibility != Visibility.Visible)
				{
					continue;
				}

				// Reset first so that a button which fits again after a resize becomes reachable
				// by Tab again.
				button.IsTabStop = true;
				if (hiding)
				{
					button.IsTabStop = false;
				}
				else
				{
					if (orientation == System.Windows.Forms.ScrollOrientation.HorizontalScroll)
					{
						if (offset + button.ActualWidth + button.Margin.Left + button.Margin.Right <= buttonsContainer.ActualWidth - windowIconWidthSpace)
						{
							offset += button.ActualWidth + button.Margin.Left + button.Margin.Right;
						}
						else
						{
							hiding = true;
							button.IsTabStop = false;
						}
					}
					else
					{
						if (offset + button.ActualHeight + button.Margin.Top + button.Margin.Bottom <= buttonsContainer.ActualHeight - windowIconHeightSpace)
						{
							offset += button.ActualHeight + button.Margin.Top + button.Margin.Bottom;
						}
						else
						{
							hiding = true;
							button.IsTabStop = false;
						}
					}
				}
			}
			// The clip rectangle starts at the panel origin and runs to the accumulated size,
			// covering the panel's full cross size. Everything past the last button that fits is
			// cut off.
			var clip = new RectangleGeometry();
			if (orientation == System.Windows.Forms.ScrollOrientation.HorizontalScroll)
			{
				clip.Rect = new Rect(new System.Windows.Size(offset, panel.ActualHeight));
			}
			else
			{
				clip.Rect = new Rect(new System.Windows.Size(panel.ActualWidth, offset));
			}
			ellipsisButton.Visibility = hiding ? Visibility.Visible : Visibility.Hidden;
			panel.Clip = clip;
		}

		/// <summary>
		/// Pre-order depth-first search: each child is tested before its own subtree, and the first
		/// match wins. Returns null when no descendant has the requested type.
		/// </summary>
		private childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
		{
			for (var i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
			{
				var child = VisualTreeHelper.GetChild(obj, i);

				if (child != null && child is childItem)
				{
					return (childItem)child;
				}

				var childOfChild = FindVisualChild<childItem>(child);
				if (childOfChild != null)
				{
					return childOfChild;
				}
			}

			return null;
		}

		private void stkButtonsPanel_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			SetButtonScrollerClipArea();
		}

		private Matrix GetTransformMatrix()
		{
			return transformMatrix;
		}

		private void Hyperlink_Click(object sender, RoutedEventArgs e)
		{
            // Passing true only closes the quick settings menu; it never opens it before the full
            // settings window is shown.
            ToggleQuickSettings(true);
			OpenSettingsWindow();
		}

		/// <summary>
		/// Builds the settings window once, owned by the application's main window, and reuses it
		/// until it closes. A null or empty section shows the default page; a name such as "About"
		/// opens that section.
		/// </summary>
		public void OpenSettingsWindow(string settingsSection = null)
		{
			if (settingsWindow == null)
			{
				settingsWindow = new SettingsWindow(Title)
				{
					Owner = Application.Current.MainWindow
				};
				settingsWindow.Closed += settingsWindow_Closed;
			}
            if( string.IsNullOrEmpty(settingsSection) )
            { 
				settingsWindow.ShowWindow(); 
			}
			else
            { 
				settingsWindow.ShowWindowAtSpecifiedSettingsSection(settingsSection);
			}
		}

		/// <summary>
		/// Creates and wires the settings window without showing it.
		/// </summary>
		public void LoadSettingsWindow()
		{
			if (settingsWindow == null)
			{
				settingsWindow = new SettingsWindow(Title)
				{
					Owner = Application.Current.MainWindow
				};
				settingsWindow.Closed += settingsWindow_Closed;
			}
		}

		/// <summary>
		/// Closing raises Closed, and settingsWindow_Closed then clears the field.
		/// </summary>
		public void CloseSettingsWindow()
		{
			if (settingsWindow != null)
			{
				settingsWindow.Close();
			}
		}

		public void CloseExtraIconsPopup()
		{
			popExtraButtons.IsOpen = false;
		}

		/// <summary>
		/// In exam mode the settings window is made to exist, and the method stops unless
		/// AdminSettingsEnabled returns true. A signed-in user or a group licence goes to the About
		/// page, with TriggerSign called first when no licence file exists. Otherwise a freshly
		/// loaded licence decides: resellers see About, and everyone else gets only TriggerSign.
		/// </summary>
		private void AboutButton_Click(object sender, RoutedEventArgs e)
		{
			if (ApplicationSettings.Instance.AppBar.ExamMode)
			{
				if (settingsWindow == null)
				{
					settingsWindow = new SettingsWindow(Title)
					{
						Owner = Application.Current.MainWindow
					};
					settingsWindow.Closed += settingsWindow_Closed;
				}
				if (!settingsWindow.AdminSettingsEnabled()) return;
			}

            var vm = (RWAppBarViewModel) DataContext;
            if (vm.AccountDataContext.IsSignedIn ||
                ApplicationSettings.Instance.IsGroupLicence)
			{
				if (!Activation.LicenceFileExists())
				{
					vm.TriggerSign();
				}
				OpenSettingsWindow("About");
			}
			else
			{
				var lic = new RWLicence();
                lic.Load();
                if (lic.Reseller)
                {
                    OpenSettingsWindow("About");
                }
                else
				{
                    vm.TriggerSign();
				}
			}
		}

		private void settingsWindow_Closed(object sender, EventArgs e)
		{
			settingsWindow = null;
		}
		#endregion

		/// <summary>
		/// Shuts down the coordinator before anything else, so no dock notice is sent during
		/// teardown; cleanup errors are only traced. The later steps still run after such an error:
		/// the tab position is seeded the same way as in SetDiscoverabilityTabPosition, a floating
		/// bar saves its width and the settings window is closed.
		/// </summary>
		private void AppBarWindow_Closing(object sender, CancelEventArgs e)
		{
			// Clean up WindowMessageCoordinator
			if (_windowPositionCoordinator != null)
			{
				try
				{
					_windowPositionCoordinator.Stop();
					_windowPositionCoordinator.Dispose();
					_windowPositionCoordinator = null;
				}
				catch (Exception ex)
				{
					Trace.WriteLine("WindowMessageCoordinator: Error during cleanup - " + ex);
				}
			}

			if (!discoverabilityTabPosition.HasValue)
			{
				var currentDiscoverableTabLocation =
					ApplicationSettings.Instance.AppBar.DiscoverabilityTabLocation;
				if (currentDiscoverableTabLocation.HasValue)
				{
					discoverabilityTabPosition = currentDiscoverableTabLocation.Value;
				}
				else
				{
					discoverabilityTabPosition = 0.75;
				}
			}
			if (Edge == AppBarEdges.Float)
			{
				ApplicationSettings.Instance.AppBar.Width = Width;
			}
			if (settingsWindow != null)
			{
				settingsWindow.Close();
			}
		}

		/// <summary>
		/// Ignored until the window is loaded. Every move closes the quick settings menu and places
		/// the tab again.
		/// </summary>
		private void AppBarWindow_LocationChanged(object sender, EventArgs e)
		{
			if(!IsLoaded) return;
			ToggleQuickSettings(true);
            SetDiscoverabilityTabPosition();
        }

        /// <summary>
        /// With forceClose true the method can only hide the menu. With false it toggles the menu.
        /// On the first call _hClass is fetched and not reset; later calls reset QuickAccessToggle
        /// before deciding. When opening, exam mode first makes sure a settings window object
        /// exists (it is not shown), quick settings are loaded, the settings indicator is
        /// suppressed both in settings and in the view model, and QuickAccessToggle is set to true.
        /// </summary>
        internal void ToggleQuickSettings(bool forceClose)
		{
            if (_hClass != null)
                _hClass.QuickAccessToggle = false;
            else
                _hClass = HighlightingEngine.Instance;
            RWAppBarViewModel rwAppBarViewModel = (RWAppBarViewModel) DataContext;
            if (rwAppBarViewModel != null)
                rwAppBarViewModel.QuickAccessVisibility = Visibility.Visible;

            if (OptionsMenuControl.Visibility == Visibility.Visible)
            {
            	OptionsMenuControl.Visibility = Visibility.Hidden;
            }
            else
            {
            	if (forceClose)
            		return;
            	if (ApplicationSettings.Instance.AppBar.ExamMode && settingsWindow == null)
            	{
            		settingsWindow = new SettingsWindow(Title)
            		{
            			Owner = Application.Current.MainWindow
            		};
            		settingsWindow.Closed += settingsWindow_Closed;
            	}
                LoadQuickSettings();
                ApplicationSettings.Instance.AppBar.SuppressSettingsIndicator = true;
                ((RWAppBarViewModel)DataContext).ShowSettingsAttentionIndicator = false;
                OptionsMenuControl.Visibility = Visibility.Visible;
                _hClass.QuickAccessToggle = true;
            }
		}

        internal void ToggleUnknownUserMenu(bool open)
        {
			// Collapsed rather than Hidden, so the closed menu takes no layout space.
			if(open)
				DiscoverabilityTabMenuControl.Visibility = Visibility.Visible;
			else
				DiscoverabilityTabMenuControl.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Ignored until the window is loaded. After that, each resize places the tab again and
		/// lets the base class store the floating width.
		/// </summary>
		private void AppBarWindow_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if(!IsLoaded) return;
			SetDiscoverabilityTabPosition();
			SaveFloatBarWidth();
		}

		/// <summary>
		/// Vertical layout for the left edge. The window sizes its width to content, the settings
		/// stack moves below the buttons in row 1, caption, notification, account, icon and close
		/// controls are collapsed, and the shadow is removed. The tab pieces are rotated to face
		/// the edge. The dock type is written to settings as the AppBarEdges integer.
		/// </summary>
		public void DockedLeft()
		{
			MinWidth = 0;
			SizeToContent = SizeToContent.Width;
			ToolbarDockPosition = DockPosition.Left;
			DockPanel.SetDock(MainGrid, Dock.Left);
			DockPanel.SetDock(ExtraBarContent, Dock.Left);
			DockPanel.SetDock(ButtonsDockPanel, Dock.Left);
			txtWindowCaption.Visibility = Visibility.Collapsed;
			txtNotification.Visibility = Visibility.Collapsed;
			accountButton.Visibility = Visibility.Collapsed;
			Grid.SetColumn(buttonsContainer, 0);
			Grid.SetRow(buttonsContainer, 0);
			Grid.SetColumn(stkSettings, 0);
			Grid.SetRow(stkSettings, 1);
			stkSettings.HorizontalAlignment = HorizontalAlignment.Left;
			stkSettings.Orientation = Orientation.Vertical;
			ShadowBorder.Visibility = Visibility.Collapsed;
			MainBorder.Margin = new Thickness(0);
			OptionsMenuControl.Margin = new Thickness(0);
			OptionsMenuControl.VerticalAlignment = VerticalAlignment.Bottom;
			OptionsMenuControl.HorizontalAlignment = HorizontalAlignment.Left;
			windowIcon.Visibility = Visibility.Collapsed;
			buttonsControl.HorizontalAlignment = HorizontalAlignment.Right;
			closeButton.Visibility = Visibility.Collapsed;
			quickSettingsDockPanel.Margin = new Thickness(0, 1, 1, 1);
			JigsawTab.RenderTransformOrigin = new System.Windows.Point(0.32, 0.50);
			JigsawTab.RenderTransform = new RotateTransform(-90);
			CollapseButton.RenderTransformOrigin = new System.Windows.Point(0.5, 0.50);
			CollapseButton.RenderTransform = new RotateTransform(90);
			// Pushes the tab's inner panel one animation length past the left edge. The animation
			// started on mouse enter and leave moves it from this place.
			Canvas.SetLeft(DiscoverabilityTabInnerPanel, -DiscoverabilityTabAnimation.Length);
			DiscoverabilityTab.HorizontalAlignment = HorizontalAlignment.Left;
			DiscoverabilityTab.Visibility = Visibility.Hidden;
			HideToolbarButton.Visibility = Visibility.Visible;
			HideToolbarButton.RenderTransformOrigin = new System.Windows.Point(0.5, 0.5);
			HideToolbarButton.RenderTransform = new RotateTransform(-90);
			DockPanel.SetDock(windowIcon2, Dock.Top);
			ApplicationSettings.Instance.AppBar.DockType = (int)AppBarEdges.Left;
		}

		/// <summary>
		/// Mirror image of DockedLeft for the right edge, with rotations reversed and the settings
		/// stack aligned right.
		/// </summary>
		public void DockedRight()
		{
			MinWidth = 0;
			SizeToContent = SizeToContent.Width;
			ToolbarDockPosition = DockPosition.Right;
			DockPanel.SetDock(MainGrid, Dock.Right);
			DockPanel.SetDock(ExtraBarContent, Dock.Right);
			DockPanel.SetDock(ButtonsDockPanel, Dock.Right);
			txtWindowCaption.Visibility = Visibility.Collapsed;
			txtNotification.Visibility = Visibility.Collapsed;
			accountButton.Visibility = Visibility.Collapsed;
			Grid.SetColumn(buttonsContainer, 0);
			Grid.SetRow(buttonsContainer, 0);
			Grid.SetColumn(stkSettings, 0);
			Grid.SetRow(stkSettings, 1);
			stkSettings.HorizontalAlignment = HorizontalAlignment.Right;
			stkSettings.Orientation = Orientation.Vertical;
			ShadowBorder.Visibility = Visibility.Collapsed;
			MainBorder.Margin = new Thickness(0);
			OptionsMenuControl.Margin = new Thickness(0);
			OptionsMenuControl.VerticalAlignment = VerticalAlignment.Bottom;
			OptionsMenuControl.HorizontalAlignment = HorizontalAlignment.Right;
			windowIcon.Visibility = Visibility.Collapsed;
			buttonsControl.HorizontalAlignment = HorizontalAlignment.Right;
			closeButton.Visibility = Visibility.Collapsed;
			quickSettingsDockPanel.Margin = new Thickness(1, 1, 0, 1);
			JigsawTab.RenderTransformOrigin = new System.Windows.Point(0.37, 0.50);
			JigsawTab.RenderTransform = new RotateTransform(90);
			CollapseButton.RenderTransformOrigin = new System.Windows.Point(0.5, 0.50);
			CollapseButton.RenderTransform = new RotateTransform(270);
			// Places the inner panel so that only the animation length stays past the right edge.
			// Example: tab height 40 and length 10 give Left = -30.
			Canvas.SetLeft(DiscoverabilityTabInnerPanel, JigsawTab.Height * -1 + DiscoverabilityTabAnimation.Length);
			DiscoverabilityTab.HorizontalAlignment = HorizontalAlignment.Right;
			DiscoverabilityTab.Visibility = Visibility.Hidden;
			HideToolbarButton.Visibility = Visibility.Visible;
			HideToolbarButton.RenderTransformOrigin = new System.Windows.Point(0.5, 0.5);
			HideToolbarButton.RenderTransform = new RotateTransform(90);
			DockPanel.SetDock(windowIcon2, Dock.Top);
			ApplicationSettings.Instance.AppBar.DockType = (int)AppBarEdges.Right;
		}

		/// <summary>
		/// Horizontal layout for the top edge. The window sizes its height to content, the settings
		/// stack sits in column 1 beside the buttons, and the caption, notification, icon and close
		/// button are shown. The account button is shown unless the licence is a group licence. The
		/// tab keeps no rotation and hangs from the top.
		/// </summary>
		public void DockedTop()
		{
			DockPanel.SetDock(MainGrid, Dock.Top);
			DockPanel.SetDock(ExtraBarContent, Dock.Top);
		    ToolbarDockPosition = DockPosition.Top;
			DockPanel.SetDock(ButtonsDockPanel, Dock.Top);
			txtWindowCaption.Visibility = Visibility.Visible;
			txtNotification.Visibility = Visibility.Visible;
			accountButton.Visibility = DisplayAccountButton() ? Visibility.Visible : Visibility.Collapsed;
			Grid.SetColumn(buttonsContainer, 0);
			Grid.SetRow(buttonsContainer, 0);
			Grid.SetColumn(stkSettings, 1);
			Grid.SetRow(stkSettings, 0);
			stkSettings.HorizontalAlignment = HorizontalAlignment.Right;
			stkSettings.Orientation = Orientation.Horizontal;
			ShadowBorder.Visibility = Visibility.Collapsed;
			MainBorder.Margin = new Thickness(0);
			OptionsMenuControl.Margin = new Thickness(0);
			OptionsMenuControl.VerticalAlignment = VerticalAlignment.Top;
			OptionsMenuControl.HorizontalAlignment = HorizontalAlignment.Right;
			windowIcon.Visibility = Visibility.Visible;
			closeButton.Visibility = Visibility.Visible;
			MinWidth = 0;
			SizeToContent = SizeToContent.Height;
			quickSettingsDockPanel.Margin = new Thickness(1, 0, 1, 1);
			JigsawTab.RenderTransformOrigin = new System.Windows.Point(0.5, 0.5);
			JigsawTab.RenderTransform = new RotateTransform(0);
			JigsawTab.VerticalAlignment = VerticalAlignment.Top;
			CollapseButton.RenderTransformOrigin = new System.Windows.Point(0.5, 0.50);
			CollapseButton.RenderTransform = new RotateTransform(0);
			Canvas.SetTop(DiscoverabilityTabInnerPanel, -DiscoverabilityTabAnimation.Length);
			DiscoverabilityTab.VerticalAlignment = VerticalAlignment.Top;
			DiscoverabilityTab.HorizontalAlignment = HorizontalAlignment.Left;
			DiscoverabilityTab.Visibility = Visibility.Hidden;
			HideToolbarButton.Visibility = Visibility.Visible;
			HideToolbarButton.RenderTransformOrigin = new System.Windows.Point(0.5, 0.5);
			HideToolbarButton.RenderTransform = new RotateTransform(0);
			DockPanel.SetDock(windowIcon2, Dock.Left);
			ApplicationSettings.Instance.AppBar.DockType = (int)AppBarEdges.Top;
		}

		/// <summary>
		/// Same horizontal layout as DockedTop, but with the tab, collapse and hide controls
		/// rotated 180 degrees and the inner panel pushed down instead of up.
		/// </summary>
		public void DockedBottom()
		{
			DockPanel.SetDock(MainGrid, Dock.Bottom);
			DockPanel.SetDock(ExtraBarContent, Dock.Bottom);
		    ToolbarDockPosition = DockPosition.Bottom;
		    DockPanel.SetDock(ButtonsDockPanel, Dock.Bottom);
			txtWindowCaption.Visibility = Visibility.Visible;
			txtNotification.Visibility = Visibility.Visible;
			accountButton.Visibility = DisplayAccountButton() ? Visibility.Visible : Visibility.Collapsed;
			Grid.SetColumn(buttonsContainer, 0);
			Grid.SetRow(buttonsContainer, 0);
			Grid.SetColumn(stkSettings, 1);
			Grid.SetRow(stkSettings, 0);
			stkSettings.HorizontalAlignment = HorizontalAlignment.Right;
			stkSettings.Orientation = Orientation.Horizontal;
			ShadowBorder.Visibility = Visibility.Collapsed;
			MainBorder.Margin = new Thickness(0);
			OptionsMenuControl.Margin = new Thickness(0);
			OptionsMenuControl.VerticalAlignment = VerticalAlignment.Bottom;
			OptionsMenuControl.HorizontalAlignment = HorizontalAlignment.Right;
			windowIcon.Visibility = Visibility.Visible;
			closeButton.Visibility = Visibility.Visible;
			MinWidth = 0;
			SizeToContent = SizeToContent.Height;
			quickSettingsDockPanel.Margin = new Thickness(1, 1, 1, 0);
			JigsawTab.RenderTransformOrigin = new System.Windows.Point(0.5, 0.50);
			JigsawTab.RenderTransform = new RotateTransform(180);
			JigsawTab.VerticalAlignment = VerticalAlignment.Top;
			CollapseButton.RenderTransformOrigin = new System.Windows.Point(0.5, 0.50);
			CollapseButton.RenderTransform = new RotateTransform(180);
			DiscoverabilityTab.VerticalAlignment = VerticalAlignment.Bottom;
			Canvas.SetTop(DiscoverabilityTabInnerPanel, DiscoverabilityTabAnimation.Length);
			DiscoverabilityTab.Visibility = Visibility.Hidden;
			HideToolbarButton.Visibility = Visibility.Visible;
			HideToolbarButton.RenderTransformOrigin = new System.Windows.Point(0.5, 0.5);
			HideToolbarButton.RenderTransform = new RotateTransform(180);
			DockPanel.SetDock(windowIcon2, Dock.Left);
			ApplicationSettings.Instance.AppBar.DockType = (int)AppBarEdges.Bottom;
		}

        /// <summary>
        /// Floating layout. The drop shadow is shown, the hide button is collapsed, the tab's
        /// rotation is removed and Float is saved as the dock type. ToolbarDockPosition is not
        /// changed here.
        /// </summary>
        public void DockedNone()
        {
			// NOTE: WE NEED TO PLACE THINGS BACK WITH TOP LOGO BECAUSE WHEN WE OPEN THE TABS MENU FOR QUICK ACCESS THE ICON IS TOO BIG
			DockPanel.SetDock(MainGrid, Dock.Top);
			DockPanel.SetDock(ExtraBarContent, Dock.Top);
			DockPanel.SetDock(ButtonsDockPanel, Dock.Top);
			txtWindowCaption.Visibility = Visibility.Visible;
			txtNotification.Visibility = Visibility.Visible;
			accountButton.Visibility = DisplayAccountButton() ? Visibility.Visible : Visibility.Collapsed;
			Grid.SetColumn(buttonsContainer, 0);
			Grid.SetRow(buttonsContainer, 0);
			Grid.SetColumn(stkSettings, 1);
			Grid.SetRow(stkSettings, 0);
			stkSettings.HorizontalAlignment = HorizontalAlignment.Right;
			stkSettings.Orientation = Orientation.Horizontal;
			ShadowBorder.Visibility = Visibility.Visible;
			// The right and bottom margins of AB_SHADOWDEPTH leave room for the drop shadow cast down
			// and to the right (direction 315).
			ShadowBorder.Margin = new Thickness(0, 0, AB_SHADOWDEPTH, AB_SHADOWDEPTH);
			// The cast requires ShadowBorder.Effect to be a DropShadowEffect.
			var ds = (System.Windows.Media.Effects.DropShadowEffect)ShadowBorder.Effect;
			ds.Direction = 315;
			ShadowBorder.Effect = ds;
			MainBorder.Margin = new Thickness(0, 0, AB_SHADOWDEPTH, AB_SHADOWDEPTH);
            OptionsMenuControl.Margin = new Thickness(0, -AB_SHADOWDEPTH, AB_SHADOWDEPTH, 0);
            OptionsMenuControl.VerticalAlignment = VerticalAlignment.Top;
            OptionsMenuControl.HorizontalAlignment = HorizontalAlignment.Right;
            windowIcon.Visibility = Visibility.Visible;
            closeButton.Visibility = Visibility.Visible;
          	// The resize thumb handlers stop a drag before the width would reach this value.
          	MinWidth = 410;
            SizeToContent = SizeToContent.Height;
            JigsawTab.VerticalAlignment = VerticalAlignment.Top;
            JigsawTab.RenderTransform = null;
			DiscoverabilityTab.VerticalAlignment = VerticalAlignment.Top;
            DiscoverabilityTab.HorizontalAlignment = HorizontalAlignment.Left;
			DiscoverabilityTab.Visibility = Visibility.Hidden;
			HideToolbarButton.Visibility = Visibility.Collapsed;
			DockPanel.SetDock(windowIcon2, Dock.Left);
			ApplicationSettings.Instance.AppBar.DockType = (int)AppBarEdges.Float;
		}

		/// <summary>
		/// Group licences hide the account button.
		/// </summary>
		private bool DisplayAccountButton() {
			return !(ApplicationSettings.Instance.IsGroupLicence);
		}

		public void ToolbarSetFocus()
		{
			buttonsContainer.Focus();
		}

		/// <summary>
		/// EdgeChanging calls this with true only for Float, so the side resize thumbs appear only
		/// on a floating bar.
		/// </summary>
		private void UserCanResizeWindow(bool canResize)
		{
			resizerLeft.Visibility = canResize ? Visibility.Visible : Visibility.Collapsed;
			resizerRight.Visibility = canResize ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// Captures the mouse so that move and release events keep reaching the tab grid even after
		/// the pointer leaves it during a drag.
		/// </summary>
		private void Grid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			var grid = (UIElement)sender;
			dragStart = e.GetPosition(grid);
			dragStartAbsolute = e.GetPosition(this);
			grid.CaptureMouse();
		}

		/// <summary>
		/// A release with no real drag and no more-menu press counts as a click and toggles the bar
		/// the same way the toolbar button does. The tab position is saved to settings on every
		/// release, including clicks, and the base class is then told the size or position may have
		/// changed.
		/// </summary>
		private void Grid_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			var grid = (UIElement)sender;
			dragStart = null;
			dragStartAbsolute = null;
			grid.ReleaseMouseCapture();
			if (!toggleMoved && !moreMenuClicked)
			{
				AppBarButton_Click(this, new RoutedEventArgs());
			}
			else
			{
				moreMenuClicked = false;
			}
			toggleMoved = false;
			ApplicationSettings.Instance.AppBar.DiscoverabilityTabLocation = discoverabilityTabPosition;
			NotifyWindowSizeOrPositionChanged();
		}

		/// <summary>
		/// For top and bottom edges the new left is the pointer X minus the grab offset, clamped to
		/// the range from 0 to the window width minus the grid width. Example: window 800, grid 60,
		/// grab at 20. A pointer at 500 gives left 480 and a position of 0.6. A pointer at 10
		/// clamps to left 0, and a pointer at 900 clamps to left 740. Left and right edges do the
		/// same on Y. Canvas.GetLeft is NaN before the first set, so the first move always counts
		/// as a change.
		/// </summary>
		private void Grid_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			if (dragStart != null && e.LeftButton == MouseButtonState.Pressed)
			{
				UnknownUserMoreMenu.IsOpen = false;
				if (Edge == AppBarEdges.Top || Edge == AppBarEdges.Bottom)
				{
					var grid = (UIElement)sender;
					var prevPosX = Canvas.GetLeft(grid);
					var point = e.GetPosition(DiscoverabilityTab);
					// This is to constrain it from the left
					if (point.X <= dragStart.Value.X)
					{
						point.X = dragStart.Value.X;
					}
					// This is to constrain it from the right
					if (point.X > (this.ActualWidth - grid.RenderSize.Width + dragStart.Value.X))
					{
						point.X = (this.ActualWidth - grid.RenderSize.Width + dragStart.Value.X);
					}
					Canvas.SetLeft(grid, point.X - dragStart.Value.X);
					if (prevPosX != point.X - dragStart.Value.X)
					{
						discoverabilityTabPosition = (point.X - dragStart.Value.X) / RenderSize.Width;
						// don't start the move slider until we have definitely moved the handle
						if (Math.Abs(dragStartAbsolute.Value.X - e.GetPosition(this).X) >= 10)
						{
							toggleMoved = true;
						}
					}
				}
				else if (Edge == AppBarEdges.Left || Edge == AppBarEdges.Right)
				{
					var grid = (UIElement)sender;
					var prevPosY = Canvas.GetTop(grid);
					var point = e.GetPosition(DiscoverabilityTab);
					// This is to constrain it from the top
					if (point.Y <= dragStart.Value.Y)
					{
						point.Y = dragStart.Value.Y;
					}
					// This is to constrain it from the bottom
					if (point.Y > (this.ActualHeight - grid.RenderSize.Height + dragStart.Value.Y))
					{
						point.Y = (this.ActualHeight - grid.RenderSize.Height + dragStart.Value.Y);
					}
					Canvas.SetTop(grid, point.Y - dragStart.Value.Y);
					if (prevPosY != point.Y - dragStart.Value.Y)
					{
						discoverabilityTabPosition = (point.Y - dragStart.Value.Y) / RenderSize.Height;
						// don't start the move slider until we have definitely moved the handle
						if (Math.Abs(dragStartAbsolute.Value.Y - e.GetPosition(this).Y) >= 10)
						{
							toggleMoved = true;
						}
					}
				}
			}
		}

		// interface implementation which isn't currently used

		object IMyAppBar.InitializeLifetimeService()
		{
			throw new NotImplementedException();
		}

		void IMyAppBar.SetState() {}

		void IMyAppBar.StartReAlignTimer() {}

		void IMyAppBar.UpdateBar() {}

        bool IMyAppBar.Focus()
		{
			throw new NotImplementedException();
		}

		void IMyAppBar.Activate() {} // Do nothing

		/// <summary>
		/// Window.Close raises Closing, so the cleanup in AppBarWindow_Closing runs for interface
		/// callers too.
		/// </summary>
		void IMyAppBar.Close()
		{
			Close();
		}

		/// <summary>
		/// Forwards interface subscriptions to the WPF Closing event, so handlers can cancel
		/// closing through CancelEventArgs.
		/// </summary>
		event System.ComponentModel.CancelEventHandler IMyAppBar.Closing
		{
			add
			{
				Closing += value;
			}
			remove
			{
				Closing -= value;
			}
		}

		/// <summary>
		/// Coordinator cleanup is done in AppBarWindow_Closing, not here.
		/// </summary>
		void IDisposable.Dispose() {}

		double IMyAppBar.Opacity { get => Opacity; set => Opacity = value; }

        /// <summary>
        /// Runs the base handler first and then applies the layout for the new edge. Unknown uses
        /// the floating layout. The peer notice is queued at Loaded priority, so the bar's size is
        /// read after the new layout is applied. The running state and sendDockMessages are checked
        /// when the queued work runs, not when it is queued. The catch covers only errors while
        /// queuing; NotifyWindowPositionChanged has its own handler.
        /// </summary>
        protected override void EdgeChanging(AppBarEdges currentEdge, AppBarEdges previousEdge)
        {
			base.EdgeChanging(currentEdge, previousEdge);
			UserCanResizeWindow(currentEdge == AppBarEdges.Float);
			if(currentEdge == AppBarEdges.Top)
			{
				DockedTop();
			}
			else if(currentEdge == AppBarEdges.Bottom)
			{
				DockedBottom();
			}
			else if(currentEdge == AppBarEdges.Left)
			{
				DockedLeft();
			}
			else if(currentEdge == AppBarEdges.Right)
			{
				DockedRight();
			}
			else
			{
				DockedNone();
			}
			ToolbarAnalytics.SendToolbarDockTypeChanged(currentEdge.ToString());
            // Notify other apps once the dock layout is applied
            try
            {
                Dispatcher.InvokeAsync(() =>
                {
                    if (_windowPositionCoordinator != null && _windowPositionCoordinator.IsRunning && sendDockMessages)
                    {
                        var dockEdge = ConvertWpfEdgeToDockEdge(currentEdge);
                        NotifyWindowPositionChanged(dockEdge);
                    }
                }, System.Windows.Threading.DispatcherPriority.Loaded);
            }
			catch (Exception ex)
			{
				Trace.WriteLine(
					"WindowMessageCoordinator: Error in EdgeChanging - " +
					ex);
			}
		}

        /// <summary>
        /// Places the tab and queues a first dock notice. Unlike EdgeChanging, this first notice
        /// needs only a running coordinator and does not wait for sendDockMessages.
        /// </summary>
        private void AppBarWindow_Loaded(object sender, RoutedEventArgs e)
        {
            SetDiscoverabilityTabPosition();
			
            // Send initial window position notification after window is loaded
            if (_windowPositionCoordinator != null && _windowPositionCoordinator.IsRunning)
            {
                Dispatcher.InvokeAsync(() =>
                {
                    var dockEdge = ConvertWpfEdgeToDockEdge(Edge);
                    NotifyWindowPositionChanged(dockEdge);
                }, System.Windows.Threading.DispatcherPriority.Loaded);
            }
        }

        /// <summary>
        /// Stops any tab animation, then switches between bar and tab only while docked, and saves
        /// the hidden state to settings. A floating bar only has its options menu hidden. Errors
        /// are traced by message only.
        /// </summary>
        public void ToggleDiscoverableAppBar()
        {
			try
			{
				discoverabilityTabAnimation.Stop();
				if (Edge != AppBarEdges.Float && Edge != AppBarEdges.Unknown)
				{
					if (MainGrid.Visibility == Visibility.Visible)
					{
						IsHidden = true;
						MainGrid.Visibility = Visibility.Collapsed;
						DiscoverabilityTab.Visibility = Visibility.Visible;
					}
					else
					{
						IsHidden = false;
						MainGrid.Visibility = Visibility.Visible;
						DiscoverabilityTab.Visibility = Visibility.Hidden;
					}

					ApplicationSettings.Instance.AppBar.Hidden = IsHidden;
				}
				OptionsMenuControl.Visibility = Visibility.Hidden;
			}
			catch (Exception e)
			{
				Trace.WriteLine("Error in method: " + e.Message);
			}
        }

		/// <summary>
		/// Unlike ToggleDiscoverableAppBar, this applies on any edge, does not stop the animation
		/// and does not save Hidden to settings. Hiding sends the Up event and showing sends Down.
		/// </summary>
		public void ShowOrHideToolbar(bool _hide)
        {
			if (_hide)
			{
				IsHidden = true;
				MainGrid.Visibility = Visibility.Collapsed;
				DiscoverabilityTab.Visibility = Visibility.Visible;
				Analytics.Analytics.Send($"Toolbar - {Analytics.Analytics.EventAction.Trigger.ToString()} - Up", 1);
			}
			else
			{
				IsHidden = false;
				MainGrid.Visibility = Visibility.Visible;
				DiscoverabilityTab.Visibility = Visibility.Hidden;
				Analytics.Analytics.Send($"Toolbar - {Analytics.Analytics.EventAction.Trigger.ToString()} - Down", 1);
			}
		}

		/// <summary>
		/// Dragging the left thumb left gives a negative change, so the width grows. In a
		/// left-to-right window the bar moves left by the same amount, which keeps the right edge
		/// fixed. Example: width 500 and change -20 give width 520 and X reduced by 20. If the new
		/// width would not exceed MinWidth (410 when floating), the thumb releases capture and the
		/// drag ends.
		/// </summary>
		private void ThumbLeft_DragDelta(object sender, DragDeltaEventArgs e)
		{
			if (Width - (int)e.HorizontalChange > MinWidth)
			{
				if (this.FlowDirection == System.Windows.FlowDirection.LeftToRight)
				{
					Location = new System.Drawing.Point(Location.X + (int)e.HorizontalChange, Location.Y);
				}
				Width = Width - (int)e.HorizontalChange;
			}
			else
			{
				((Thumb)sender).ReleaseMouseCapture();
			}
		}

		/// <summary>
		/// Mirror of ThumbLeft_DragDelta. Here the bar moves only in a right-to-left window, so the
		/// opposite edge stays fixed.
		/// </summary>
		private void ThumbRight_DragDelta(object sender, DragDeltaEventArgs e)
		{
			if (Width + (int)e.HorizontalChange > MinWidth)
			{
				if (this.FlowDirection == System.Windows.FlowDirection.RightToLeft)
				{
					Location = new System.Drawing.Point(Location.X - (int)e.HorizontalChange, Location.Y);
				}
				Width = Width + (int)e.HorizontalChange;
			}
			else
			{
				((Thumb)sender).ReleaseMouseCapture();
			}
		}

		/// <summary>
		/// Every key is traced. Return shows the bar only when the event source is exactly a
		/// ContentControl (a derived type fails the GetType test) named
		/// DiscoverabilityTabArrowDown.
		/// </summary>
		private void AppBarWindow_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			Trace.WriteLine("Access Key Pressed:" + e.Key);
			if (e.Key == Key.Return && e.Source.GetType().Equals(typeof(ContentControl)) && ((ContentControl)e.Source).Name == "DiscoverabilityTabArrowDown")
			{
				ShowOrHideToolbar(false);
			}
		}

		/// <summary>
		/// Maps short key codes, including two-letter ones, to feature names. Any other code,
		/// including null, gives an empty string.
		/// </summary>
		private string GetAccessKeyFeature(string _key)
		{
			string _text = string.Empty;
			switch (_key)
			{
				case "S":
					_text = "Stop";
					break;
				case "P":
					_text = "Play";
					break;
				case "U":
					_text = "Pause";
					break;
				case "C":
					_text = "Screenshot Reader";
					break;
				case "RW":
					_text = "Rewind";
					break;
				case "FF":
					_text = "Forward";
					break;
				default:
					break;
			}
			return _text;
		}

		/// <summary>
		/// Adds an AccessKeyBox adorner, coloured with two brushes from resources, to every button
		/// in the main panel, and always returns true. Each call adds another adorner, so calls
		/// need pairing with HideAccessKey. Every panel child must be an AppBarButton.
		/// </summary>
		private bool ShowAccessKey()
		{
			foreach (AppBarButton button in ButtonsControlPanel.Children)
			{
				AdornerLayer.GetAdornerLayer(button).Add(new AccessKeyBox(button, button.AccessKey.ToString(), (SolidColorBrush)FindResource("MaterialDesignPaper"), (SolidColorBrush)FindResource("MainColor")));
			}
			return true;
		}

		/// <summary>
		/// Removes all adorners on each button, not only AccessKeyBox ones, and always returns
		/// true.
		/// </summary>
		private bool HideAccessKey()
		{
			foreach (AppBarButton button in ButtonsControlPanel.Children)
			{
				Adorner[] adorners = AdornerLayer.GetAdornerLayer(button).GetAdorners(button);
				if (adorners != null)
				{
					foreach (Adorner adorner in adorners)
					{
						AdornerLayer.GetAdornerLayer(button).Remove(adorner);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// After a thumb resize the base class is told the window size or position changed.
		/// </summary>
		private void resizer_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			NotifyWindowSizeOrPositionChanged();
		}

		private void accountDetails_Opened(object sender, EventArgs e)
		{
			// The popup's content is made focusable and focused on opening, so keyboard input goes
			// into the popup straight away. The same pattern follows for the share, overflow and
			// more-menu popups.
			accountDetails.Child.Focusable = true;
			accountDetails.Child.Focus();
		}

		private void lnkLearnMore_Click(object sender, RoutedEventArgs e)
		{
			// Process.Start with an address string opens it in the system's default handler,
			// usually the browser.
			Process.Start(@"https://forms.vendor.example/learn-more");
		}

		private void shareDetails_Opened(object sender, EventArgs e)
		{
			shareDetails.Child.Focusable = true;
			shareDetails.Child.Focus();
		}

		private void shareFacebook_Click(object sender, RoutedEventArgs e)
		{
			// Each share handler passes a fixed address to Process.Start.
			Process.Start(@"https://facebook.com/sharer.php?u=http://share.vendor.example/app");
		}

		private void shareGoogle_Click(object sender, RoutedEventArgs e)
		{
			Process.Start(@"https://plus.google.com/share?url=http://share.vendor.example/app");
		}

		private void shareTwitter_Click(object sender, RoutedEventArgs e)
		{	
			Process.Start(@"https://twitter.com/intent/tweet?url=http://share.vendor.example/app&text=Check%20out%20the%20new%20Read%26Write%20for%20Windows%20app%20from%20Jalnetro%20here%20-%20&via@jalnetro");
		}

		/// <summary>
		/// Addresses containing "renew" first send an analytics event. Setting Handled stops the
		/// Hyperlink's own navigation after the address has been opened externally.
		/// </summary>
		private void lnkLearnMore_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			if (e.Uri.ToString().Contains("renew"))
			{
				Analytics.Analytics.Send("ATW renewal link - Clicked", 1);
			}

			Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
			e.Handled = true;
		}

		private void PopExtraButtons_Opened(object sender, EventArgs e)
		{
			popExtraButtons.Child.Focusable = true;
			popExtraButtons.Child.Focus();
		}

		private void LnkHideNotification_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			((RWAppBarViewModel)DataContext).HideNotificationMessage();
			// Handled stays false, so the navigation event keeps routing after the notification is
			// hidden.
			e.Handled = false;
		}

		/// <summary>
		/// Dispatcher.Invoke runs the change on the UI thread and blocks the caller until it is
		/// done, so worker threads can call this method.
		/// </summary>
		internal void PlayAnimation(AppBarButton button)
		{
			Dispatcher.Invoke(() =>
			{
				button.IsAnimating = true;
			});
		}
       
		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
			e.Handled = true;
		}

		private void WpFeedbackButton_Click(object sender, RoutedEventArgs e)
		{
			LaunchUrlInBrowser("https://forms.vendor.example/feedback");
			e.Handled = true;
		}

		/// <summary>
		/// Besides opening the page, the upgrade indicator is turned off both in saved settings and
		/// in the view model.
		/// </summary>
		private void WpUpgradeButton_Click(object sender, RoutedEventArgs e)
		{
			LaunchUrlInBrowser(
				"https://www.vendor.example/products/premium-features/");
			// dismiss upgrade indicator:
			ApplicationSettings.Instance.AppBar.SuppressUpgradeIndicator = true;
			((RWAppBarViewModel)DataContext).ShowUpgradeAttentionIndicator = false;
			e.Handled = true;
		}

		/// <summary>
		/// Opens the support page and then closes the more menu.
		/// </summary>
		private void WpHelpSupportButton_Click(object sender, RoutedEventArgs e)
		{
			LaunchUrlInBrowser("http://support.vendor.example/index.php?sid=284126&lang=en&action=show&cat=1");
			e.Handled = true;
			CloseUnknownUserMoreMenu();
		}

		private void Grid_MouseEnter(object sender, MouseEventArgs e)
		{
			// Mouse enter and leave start the tab animation in the direction given by
			// ToolbarDockPosition.
			discoverabilityTabAnimation.Start(DiscoverabilityTabAnimation.MouseAction.Enter, ToolbarDockPosition);
		}

		private void Grid_MouseLeave(object sender, MouseEventArgs e)
		{
			discoverabilityTabAnimation.Start(DiscoverabilityTabAnimation.MouseAction.Leave, ToolbarDockPosition);
		}

		private void UnknownUserMoreMenu_Opened(object sender, EventArgs e)
		{
			UnknownUserMoreMenu.Child.Focusable = true;
			UnknownUserMoreMenu.Child.Focus();
		}

		public void CloseUnknownUserMoreMenu()
		{
			UnknownUserMoreMenu.IsOpen = false;
		}

		/// <summary>
		/// Pausing keeps the tab still while the menu is shown. The flag tells the
		/// Grid_PreviewMouseUp that follows not to treat this press as a toggle click.
		/// </summary>
		private void UnknownUserMore_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			discoverabilityTabAnimation.Pause();
			if (!UnknownUserMoreMenu.IsOpen)
				UnknownUserMoreMenu.IsOpen = true;
			else
				UnknownUserMoreMenu.IsOpen = false;
			moreMenuClicked = true;
		}

		private void UnknownUserClose_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			CloseReadAndWrite();
		}

		/// <summary>
		/// Top and bottom edges place the inner panel at the fraction times the window width; for
		/// example 1000 × 0.75 gives 750. Left and right edges use the height. Float and Unknown
		/// place nothing, and Float also stores the current width.
		/// </summary>
		private void SetDiscoverabilityTabPosition()
		{
			// discoverabilityTabPosition is session variable
			// so if it's empty retrieve saved setting value (created first time app is launched)
			if (!discoverabilityTabPosition.HasValue)
			{
				var currentDiscoverableTabLocation =
					ApplicationSettings.Instance.AppBar.DiscoverabilityTabLocation;
				if (currentDiscoverableTabLocation.HasValue)
				{
					discoverabilityTabPosition = currentDiscoverableTabLocation.Value;
				}
				else
				{
					discoverabilityTabPosition = 0.75;
				}
			}

			if (Edge == AppBarEdges.Top || Edge == AppBarEdges.Bottom)
			{
				Canvas.SetLeft(DiscoverabilityTabInnerPanel, RenderSize.Width*discoverabilityTabPosition.Value);
			}
			else if( Edge == AppBarEdges.Left || Edge == AppBarEdges.Right )
			{
				Canvas.SetTop(DiscoverabilityTabInnerPanel, RenderSize.Height * discoverabilityTabPosition.Value);
			}

			if (Edge == AppBarEdges.Float)
			{
				ApplicationSettings.Instance.AppBar.Width = this.Width;
			}
		}

		private void MainGrid_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Any change in the main grid's size closes the quick settings menu.
			ToggleQuickSettings(true);
		}

		private void CloseMenuButton_Click(object sender, RoutedEventArgs e)
		{
			UnknownUserMoreMenu.IsOpen = false;
		}

		private void UnknownUserShowButton_Click(object sender, RoutedEventArgs e)
		{
			// Runs the same path as a click on the toolbar button, including the sign-in check.
			AppBarButton_Click(this, new RoutedEventArgs());
		}

		private void UnknownUserMore_Click(object sender, RoutedEventArgs e)
		{
			// Only opens the menu and makes it visible. Closing is done by CloseMenuButton_Click,
			// CloseUnknownUserMoreMenu or the preview mouse-down handler.
			if (!UnknownUserMoreMenu.IsOpen)
			{
				UnknownUserMoreMenu.Visibility = Visibility.Visible;
				UnknownUserMoreMenu.IsOpen = true;
			}
		}

		private void UnknownUserClose_Click(object sender, RoutedEventArgs e)
		{
			CloseReadAndWrite();
		}

		private static void LaunchUrlInBrowser(string Url)
		{
			// new Uri throws UriFormatException for a relative or malformed string. The normalized
			// text is then given to Process.Start.
			Process.Start(new Uri(Url).ToString());
		}

		private void wpAcademyButton_Click(object sender, RoutedEventArgs e)
		{
		}

		#region Window Position Coordination

		/// <summary>
		/// Converts WPF AppBarEdges to DockEdge enum
		/// </summary>
		private DockEdge ConvertWpfEdgeToDockEdge(AppBarEdges edge)
		{
			// Float, Unknown and any other value map to None, which receivers treat as floating.
			switch (edge)
			{
				case AppBarEdges.Left:
					return DockEdge.Left;
				case AppBarEdges.Right:
					return DockEdge.Right;
				case AppBarEdges.Top:
					return DockEdge.Top;
				case AppBarEdges.Bottom:
					return DockEdge.Bottom;
				default:
					return DockEdge.None;
			}
		}

        /// <summary>
        /// Notifies other apps about the window position based on current edge
        /// </summary>
        private void NotifyWindowPositionChanged(DockEdge edge)
        {
            // Skips the notice while the window is not loaded or not visible. Otherwise the
            // window's device-independent bounds are turned into pixels so they match the screen's
            // working area, and two notices are sent: the dock change, and the floating state,
            // which is true only for None. Any error is traced and not passed on.
            try
            {
                if (!IsLoaded || !IsVisible)
                {
                    Trace.WriteLine("WindowMessageCoordinator: Skipping notification - window not ready");
                    return;
                }

                var hwnd = new WindowInteropHelper(this).Handle;
                var screen = System.Windows.Forms.Screen.FromHandle(hwnd);

                // Use WPF dimensions, turned into pixels like the screen's working area, for the desktop-reserved space so other apps don't overlap this toolbar
                var toDevice = PresentationSource.FromVisual(this).CompositionTarget.TransformToDevice;
                // Position is truncated and size rounded up, so the reserved strip never falls
                // short of the bar. Example at 150% scaling (M11 = 1.5): Left 100 becomes 150 and
                // Width 400.4 becomes ceil(600.6) = 601.
                var barBounds = new System.Drawing.Rectangle((int)(Left * toDevice.M11), (int)(Top * toDevice.M22), (int)Math.Ceiling(Width * toDevice.M11), (int)Math.Ceiling(Height * toDevice.M22));
                var reservedSpace = CalculateReservedSpace(edge, barBounds, screen);

                _windowPositionCoordinator.NotifyDockChanged(
                    edge,
                    reservedSpace,
                    screen.Bounds,
                    screen.DeviceName);

                _windowPositionCoordinator.NotifyFloatingStateChanged(edge == DockEdge.None, hwnd, reservedSpace, screen.Bounds);

                Trace.WriteLine($"WindowMessageCoordinator: RWAppBar docked to {edge}, Reserved=({reservedSpace.X},{reservedSpace.Y},{reservedSpace.Width},{reservedSpace.Height})");
			}
			catch (Exception ex)
			{
				Trace.WriteLine("WindowMessageCoordinator: Error calculating dock position - " + ex);
			}
		}

		/// <summary>
		/// Calculates the reserved space for the dock based on edge
		/// </summary>
		private System.Drawing.Rectangle CalculateReservedSpace(DockEdge edge, System.Drawing.Rectangle bounds, System.Windows.Forms.Screen screen)
		{
			// Only the bar's thickness is taken from its bounds; the strip always runs the full
			// working-area length along the edge. Example with working area (0,0,1920,1040): a
			// bottom bar 60 high gives (0,980,1920,60), and a right bar 80 wide gives
			// (1840,0,80,1040). None gives an empty rectangle.
			switch (edge)
			{
				case DockEdge.Top:
					return new System.Drawing.Rectangle(screen.WorkingArea.X, screen.WorkingArea.Y, screen.WorkingArea.Width, bounds.Height);

				case DockEdge.Bottom:
					return new System.Drawing.Rectangle(screen.WorkingArea.X, screen.WorkingArea.Bottom - bounds.Height, screen.WorkingArea.Width, bounds.Height);

				case DockEdge.Left:
					return new System.Drawing.Rectangle(screen.WorkingArea.X, screen.WorkingArea.Y, bounds.Width, screen.WorkingArea.Height);

				case DockEdge.Right:
					return new System.Drawing.Rectangle(screen.WorkingArea.Right - bounds.Width, screen.WorkingArea.Y, bounds.Width, screen.WorkingArea.Height);

				default:
					return System.Drawing.Rectangle.Empty;
			}
		}

		#endregion
	}
}
