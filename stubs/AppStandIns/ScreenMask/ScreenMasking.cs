// Stand-in for the product's screen masking (Jalnetro.ReadAndWrite.ScreenMasking): draws the mask of
// the settings' mode in its colour and opacity, at the mouse, which stands for the typing line and
// the cursor too: the whole screen tinted but for a reading strip, a tinted strip, an underline, or
// the whole screen in the page colour. The mask window lets clicks through to the windows below it.
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Jalnetro.ReadAndWrite.ScreenMasking
{
    public class ScreenMaskingToggledEventArgs : EventArgs
    {
        public ScreenMaskingToggledEventArgs(bool isMaskOn)
        {
            IsMaskOn = isMaskOn;
        }

        public bool IsMaskOn { get; }
    }

    public class ScreenMasking
    {
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_TRANSPARENT = 0x20, WS_EX_TOOLWINDOW = 0x80, WS_EX_LAYERED = 0x80000;
        private const double StripHeight = 60;
        private const double UnderlineHeight = 4;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        private readonly ScreenMaskingSettings _settings;
        private readonly double _dpiRatio;
        private readonly Rectangle _above = new Rectangle();
        private readonly Rectangle _below = new Rectangle();
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(50) };
        private Window _mask;

        public event EventHandler<ScreenMaskingToggledEventArgs> Toggled;
        public event EventHandler RequestOpenSettings;

        /// <summary>
        /// The settings give the mask's mode, colour and opacity; the toolbar's listener and the system
        /// helper are those of the real masking options, which this stand-in does not offer; the owner
        /// window and DPI ratio place the mask.
        /// </summary>
        public ScreenMasking(ScreenMaskingSettings settings, object listener, object windowsSystem, Window owner, double dpiRatio)
        {
            _settings = settings;
            _dpiRatio = dpiRatio > 0 ? dpiRatio : 1;
            _timer.Tick += (sender, e) => PlaceStrip();
        }

        public bool IsMaskOn
        {
            get { return _mask != null; }
        }

        public bool IsPausable
        {
            get { return true; }
        }

        public void Start()
        {
            if (_mask != null)
            {
                return;
            }
            _above.Fill = _below.Fill = MaskBrush();
            var canvas = new Canvas();
            canvas.Children.Add(_above);
            canvas.Children.Add(_below);
            _mask = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                Topmost = true,
                ShowInTaskbar = false,
                Left = SystemParameters.VirtualScreenLeft,
                Top = SystemParameters.VirtualScreenTop,
                Width = SystemParameters.VirtualScreenWidth,
                Height = SystemParameters.VirtualScreenHeight,
                Content = canvas
            };
            _mask.SourceInitialized += (sender, e) =>
            {
                IntPtr handle = new WindowInteropHelper(_mask).Handle;
                SetWindowLong(handle, GWL_EXSTYLE, GetWindowLong(handle, GWL_EXSTYLE) | WS_EX_TRANSPARENT | WS_EX_LAYERED | WS_EX_TOOLWINDOW);
            };
            _mask.Show();
            PlaceStrip();
            _timer.Start();
            Toggled?.Invoke(this, new ScreenMaskingToggledEventArgs(true));
        }

        public void Stop()
        {
            if (_mask == null)
            {
                return;
            }
            _timer.Stop();
            _mask.Close();
            _mask = null;
            Toggled?.Invoke(this, new ScreenMaskingToggledEventArgs(false));
        }

        public void Pause()
        {
            _timer.Stop();
            _mask?.Hide();
        }

        public void Resume()
        {
            if (_mask != null)
            {
                _mask.Show();
                _timer.Start();
            }
        }

        private Brush MaskBrush()
        {
            ScreenMaskingSettings.MaskMode mode = _settings.Mode;
            var (colour, opacity) =
                mode == ScreenMaskingSettings.MaskMode.UnderlineTypingLine ? (_settings.UnderlineTypingLineColour, _settings.UnderlineTypingLineOpacity)
                : mode == ScreenMaskingSettings.MaskMode.TintTypingLine ? (_settings.TintTypingLineColour, _settings.TintTypingLineOpacity)
                : mode == ScreenMaskingSettings.MaskMode.ChangePageColour ? (_settings.ChangePageColour, _settings.TintWindowOpacity)
                : mode == ScreenMaskingSettings.MaskMode.UnderlineCursor ? (_settings.UnderlineCursorColour, _settings.UnderlineCursorOpacity)
                : (_settings.TintScreenColour, _settings.TintScreenOpacity);
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(colour)) { Opacity = opacity / 100.0 };
        }

        private void PlaceStrip()
        {
            // The cursor is in screen pixels; the mask window is laid out in device-independent units.
            double y = System.Windows.Forms.Cursor.Position.Y / _dpiRatio - _mask.Top;
            double top = Math.Max(0, y - StripHeight / 2);
            _above.Width = _below.Width = _mask.Width;
            // Only the tinted screen uses the second rectangle, below its reading strip.
            Place(_below, top + StripHeight, _settings.Mode == ScreenMaskingSettings.MaskMode.TintScreen ? _mask.Height - top - StripHeight : 0);
            switch (_settings.Mode)
            {
                case ScreenMaskingSettings.MaskMode.TintScreen:
                    Place(_above, 0, top);
                    break;
                case ScreenMaskingSettings.MaskMode.TintTypingLine:
                    Place(_above, top, StripHeight);
                    break;
                case ScreenMaskingSettings.MaskMode.ChangePageColour:
                    Place(_above, 0, _mask.Height);
                    break;
                default:
                    // An underline just below the strip's line.
                    Place(_above, top + StripHeight, UnderlineHeight);
                    break;
            }
        }

        private static void Place(Rectangle rectangle, double top, double height)
        {
            Canvas.SetTop(rectangle, top);
            rectangle.Height = Math.Max(0, height);
        }
    }
}
