// Stand-in for the system-wide hotkey library (SystemHotkey): registers a key combination with
// Windows (RegisterHotKey) and raises Pressed when it is pressed anywhere.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SystemHotkey
{
    public class HotKeyEventArgs : EventArgs
    {
        public HotKeyEventArgs(string id)
        {
            ID = id;
        }

        public string ID { get; }
    }

    public class SystemHotkey : IDisposable
    {
        public delegate void HotKeyEventHandler(object sender, HotKeyEventArgs e);

        private const int WM_HOTKEY = 0x0312;
        private const uint MOD_ALT = 0x1, MOD_CONTROL = 0x2, MOD_SHIFT = 0x4;
        private static int _nextId = 1;
        private MessageWindow _window;

        public event HotKeyEventHandler Pressed;

        [DllImport("user32.dll")]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll")]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        public string Id { get; private set; } = string.Empty;

        /// <summary>Registers the combination; a combination taken by another program is not registered.</summary>
        public void CreateHotkey(bool ctrl, bool shift, bool alt, Keys key, string id)
        {
            Dispose();
            Id = id;
            _window = new MessageWindow(this, _nextId++);
            uint modifiers = (ctrl ? MOD_CONTROL : 0) | (shift ? MOD_SHIFT : 0) | (alt ? MOD_ALT : 0);
            RegisterHotKey(_window.Handle, _window.HotKeyId, modifiers, (uint)key);
        }

        public void Dispose()
        {
            if (_window != null)
            {
                UnregisterHotKey(_window.Handle, _window.HotKeyId);
                _window.DestroyHandle();
                _window = null;
            }
        }

        private sealed class MessageWindow : NativeWindow
        {
            private readonly SystemHotkey _owner;

            public MessageWindow(SystemHotkey owner, int hotKeyId)
            {
                _owner = owner;
                HotKeyId = hotKeyId;
                CreateHandle(new CreateParams());
            }

            public int HotKeyId { get; }

            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WM_HOTKEY && (int)m.WParam == HotKeyId)
                {
                    _owner.Pressed?.Invoke(_owner, new HotKeyEventArgs(_owner.Id));
                }
                base.WndProc(ref m);
            }
        }
    }
}
