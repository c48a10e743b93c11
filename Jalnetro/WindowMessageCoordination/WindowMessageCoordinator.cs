/*
 * Creates a hidden message-only window titled with a shared prefix plus this app's name, so a
 * companion app can find it. Every two seconds it polls for the companion's window, titled with
 * the same prefix plus otherAppName, and raises OtherAppStatusChanged once per change in whether
 * it exists. Dock and floating notifications become pipe-separated text sent synchronously with
 * WM_COPYDATA. When the companion's window is not found, a notification is silently dropped. Timer
 * ticks arrive through the dispatcher of the thread that called Start, so that thread must pump
 * messages.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Threading;
using Jalnetro.WindowMessageCoordination.Models;

namespace Jalnetro.WindowMessageCoordination
{
	/// <summary>
	/// Tells a companion app where the toolbar is docked. Each side owns a message-only window
	/// titled after its app; the coordinator watches for the companion's window and sends it one
	/// WM_COPYDATA text line per notification.
	/// </summary>
	public class WindowMessageCoordinator : IDisposable
	{
		private const string WindowTitlePrefix = "Jalnetro.WindowMessageCoordination.";
		private const string OwnAppName = "ReadAndWrite";
		private const int WM_COPYDATA = 0x004A;
		/// <summary>
		/// A parent of HWND_MESSAGE makes a window message-only: it is not shown and not listed
		/// among top-level windows, but FindWindowEx can still find it under the same parent.
		/// </summary>
		private static readonly IntPtr HWND_MESSAGE = new IntPtr(-3);

		/// <summary>
		/// The layout must match the Win32 COPYDATASTRUCT, including field order and sizes, because
		/// it is passed by reference to SendMessage.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct COPYDATASTRUCT
		{
			public IntPtr dwData;
			public int cbData;
			public IntPtr lpData;
		}

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

		[DllImport("user32.dll")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

		private readonly string otherAppName;
		private HwndSource messageWindow;
		private DispatcherTimer watchTimer;
		/// <summary>
		/// This starts false. A first tick that finds the companion raises the event with true. A
		/// companion that is absent from the start raises nothing.
		/// </summary>
		private bool otherAppRunning;

		public event EventHandler<AppStatusChangedEventArgs> OtherAppStatusChanged;

		public WindowMessageCoordinator(string otherAppName)
		{
			this.otherAppName = otherAppName;
		}

		public bool IsRunning { get; private set; }

		public void Start()
		{
			// A second Start is ignored, so no second window or timer is created.
			if (IsRunning)
			{
				return;
			}
			messageWindow = new HwndSource(new HwndSourceParameters(WindowTitlePrefix + OwnAppName) { ParentWindow = HWND_MESSAGE, WindowStyle = 0 });
			watchTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
			watchTimer.Tick += (sender, e) => CheckOtherApp();
			watchTimer.Start();
			// The first check is the first tick, so a subscriber added right after Start hears it.
			IsRunning = true;
		}

		public void Stop()
		{
			// The null checks let Stop run before Start or twice. otherAppRunning is not reset, so
			// after a restart the event fires only if the companion's state differs from the last
			// one seen.
			watchTimer?.Stop();
			messageWindow?.Dispose();
			messageWindow = null;
			IsRunning = false;
		}

		public void Dispose()
		{
			Stop();
		}

		public void NotifyDockChanged(DockEdge edge, Rectangle reservedSpace, Rectangle screenBounds, string deviceName)
		{
			// The edge appears by its ToString name, and each rectangle is written in the
			// X,Y,Width,Height form from Format.
			Send($"DockChanged|{edge}|{Format(reservedSpace)}|{Format(screenBounds)}|{deviceName}");
		}

		public void NotifyFloatingStateChanged(bool isFloating, IntPtr windowHandle, Rectangle reservedSpace, Rectangle screenBounds)
		{
			// The bool is written as True or False, and the handle as a 64-bit integer, so the
			// text has the same shape in 32- and 64-bit processes.
			Send($"FloatingStateChanged|{isFloating}|{windowHandle.ToInt64()}|{Format(reservedSpace)}|{Format(screenBounds)}");
		}

		private static string Format(Rectangle rectangle)
		{
			// For example, an 80-pixel band across a 1920-wide screen at the origin is written as
			// 0,0,1920,80.
			return $"{rectangle.X},{rectangle.Y},{rectangle.Width},{rectangle.Height}";
		}

		private IntPtr FindOtherAppWindow()
		{
			// A null class name matches any class. Starting after IntPtr.Zero returns the first
			// message-only window with exactly this title.
			return FindWindowEx(HWND_MESSAGE, IntPtr.Zero, null, WindowTitlePrefix + otherAppName);
		}

		private void CheckOtherApp()
		{
			var running = FindOtherAppWindow() != IntPtr.Zero;
			// The event is raised only on a change, so a steady state produces no repeated events.
			if (running != otherAppRunning)
			{
				otherAppRunning = running;
				OtherAppStatusChanged?.Invoke(this, new AppStatusChangedEventArgs(running));
			}
		}

		private void Send(string message)
		{
			// The target is looked up on every send rather than cached, so a companion restarted
			// between polls is still reached.
			var target = FindOtherAppWindow();
			if (target == IntPtr.Zero)
			{
				return;
			}
			var text = Marshal.StringToHGlobalUni(message);
			try
			{
				// cbData counts the bytes of the UTF-16 text plus its terminating null, which
				// StringToHGlobalUni writes. A 10-character message gives (10 + 1) * 2 = 22 bytes.
				var data = new COPYDATASTRUCT { dwData = IntPtr.Zero, cbData = (message.Length + 1) * 2, lpData = text };
				// SendMessage returns only after the companion has handled the message, which is
				// why the buffer can be freed right after. The sender handle is this app's message
				// window, or zero before Start.
				SendMessage(target, WM_COPYDATA, messageWindow?.Handle ?? IntPtr.Zero, ref data);
			}
			finally
			{
				Marshal.FreeHGlobal(text);
			}
		}
	}
}
