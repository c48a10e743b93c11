/*
 * Tests the snipping dialog by starting Snippet.Snip over the virtual screen while a WinForms
 * timer feeds it fake window messages, one step per tick. Mouse steps reach the form through the
 * protected WndProc, and Escape goes through key preprocessing. The static closedByTest flag
 * records whether the test loop or the dialog itself ended the run. Parallel runs are turned off
 * because the tests read the real screen and share that static flag.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScreenShotOCRUtils.Tests
{
    /// <summary>
    /// Drives the open snipping dialog with the mouse and key messages its window would get.
    /// </summary>
    public class SnippetTests
    {
        private const int WM_KEYDOWN = 0x100, WM_MOUSEMOVE = 0x200, WM_LBUTTONDOWN = 0x201, WM_LBUTTONUP = 0x202;
        /// <summary>
        /// WndProc is protected on Control, so it is fetched by reflection to inject mouse messages
        /// straight into the form.
        /// </summary>
        private static readonly MethodInfo WndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

        private static Action<Form> Mouse(int msg, int x, int y)
        {
            // lParam packs y into the high word and x into the low word, so (130, 120) gives
            // 0x00780082. wParam is 1 (left button held) for down and move, and 0 for button up.
            return f => WndProc.Invoke(f, new object[] { Message.Create(f.Handle, msg, (IntPtr)(msg == WM_LBUTTONUP ? 0 : 1), (IntPtr)((y << 16) | x)) });
        }

        private static readonly Action<Form> Escape = f =>
        {
            var msg = Message.Create(f.Handle, WM_KEYDOWN, (IntPtr)(int)Keys.Escape, IntPtr.Zero);
            // PreProcessMessage lets the form's dialog-key handling see Escape, as a real key
            // press would.
            f.PreProcessMessage(ref msg);
        };

        private static bool closedByTest;

        /// <summary>Runs Snip over the virtual screen, doing one step a timer tick once the dialog shows.</summary>
        private static Image SnipWith(params Action<Form>[] steps)
        {
            int next = 0;
            closedByTest = false;
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // Ticks run on the UI thread inside Snip's modal loop, so steps wait until a
                    // visible Snippet exists.
                    var form = Application.OpenForms.OfType<Snippet>().FirstOrDefault(f => f.Visible);
                    if (form == null)
                        return;
                    if (next < steps.Length)
                        steps[next++](form);
                    else
                    {
                        // Once all steps have run, the test loop closes the form itself and sets
                        // this flag, so tests can tell whether the dialog closed on its own.
                        closedByTest = true;
                        form.Close();
                    }
                };
                timer.Start();
                var screen = SystemInformation.VirtualScreen;
                // Snip blocks until the dialog closes, and the timer keeps firing meanwhile.
                // Height is passed before width.
                return Snippet.Snip(screen.Height, screen.Width);
            }
        }

        private static Bitmap CaptureScreen()
        {
            var screen = SystemInformation.VirtualScreen;
            var bmp = new Bitmap(screen.Width, screen.Height);
            using (var g = Graphics.FromImage(bmp))
                g.CopyFromScreen(screen.Location, Point.Empty, screen.Size);
            return bmp;
        }

        [Fact]
        public void Drag_ReturnsTheDraggedRegionAndItsCorner()
        {
            using (var marker = new Form { FormBorderStyle = FormBorderStyle.None, BackColor = Color.Red, StartPosition = FormStartPosition.Manual, Location = new Point(100, 100), Size = new Size(50, 50), ShowInTaskbar = false })
            {
                marker.Show();
                marker.Refresh();
                Application.DoEvents();
                using (var screen = CaptureScreen())
                using (var image = (Bitmap)SnipWith(Mouse(WM_LBUTTONDOWN, 130, 120), Mouse(WM_MOUSEMOVE, 80, 80), Mouse(WM_LBUTTONUP, 80, 80)))
                {
                    Assert.NotNull(image);
                    // Dragging from (130,120) to (80,80) gives a 50×40 region with its corner at
                    // the smaller coordinates. Pixel (45,35) lies at screen (125,115), inside the
                    // red marker.
                    Assert.Equal(new Size(50, 40), image.Size);
                    Assert.Equal(new Point(80, 80), new Point(Snippet.PositionX, Snippet.PositionY));
                    Assert.Equal(Color.Red.ToArgb(), image.GetPixel(45, 35).ToArgb());
                    for (int y = 0; y < image.Height; y++)
                        for (int x = 0; x < image.Width; x++)
                            Assert.Equal(screen.GetPixel(80 + x, 80 + y).ToArgb(), image.GetPixel(x, y).ToArgb());
                }
            }
        }

        [Fact]
        public void ClickWithoutDrag_KeepsTheDialogOpen()
        {
            bool openAfterClick = false;
            var image = SnipWith(Mouse(WM_LBUTTONDOWN, 60, 60), Mouse(WM_LBUTTONUP, 60, 60),
                f => openAfterClick = f.Visible && f.DialogResult == DialogResult.None, Escape);
            Assert.True(openAfterClick);
            Assert.Null(image);
            Assert.False(closedByTest);
        }

        [Fact]
        public void Escape_GivesNull()
        {
            Assert.Null(SnipWith(Escape));
            Assert.False(closedByTest);
        }
    }
}
