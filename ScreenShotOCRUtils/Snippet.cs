/*
 * Captures the whole virtual desktop, shows it in a borderless full-screen modal form and lets the
 * user drag a rectangle with the left mouse button to crop it. Snip drives the flow: it copies the
 * screen, rescales the copy to the virtual-screen size, opens the form with ShowDialog and returns
 * the cropped Image on OK, or null on cancel or any exception. The mouse handlers update rcSelect
 * and call Invalidate, so OnPaint redraws a translucent veil outside the selection and a border
 * around it. The static PositionX and PositionY keep the selection's top-left corner in screen
 * coordinates and are shared by every instance, so they still hold the last snip's values after
 * the form closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ScreenShotOCRUtils
{
    public class Snippet : Form
    {
        /// <summary>
        /// Static, so the value outlives the form and is overwritten by each new snip.
        /// </summary>
        private static int _positionX;
        public static int PositionX
        {
            get { return _positionX; }
            set { _positionX = value; }
        }

        private static int _positionY;
        public static int PositionY
        {
            get { return _positionY; }
            set { _positionY = value; }
        }

        private System.ComponentModel.IContainer components = null;
        public Snippet(Image screenShot)
        {
            InitializeComponent();
            BackgroundImage = screenShot;
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.None;
            DoubleBuffered = true;
            Size = new System.Drawing.Size(SystemInformation.VirtualScreen.Width, SystemInformation.VirtualScreen.Height);
            Cursor = Cursors.Cross;
        }
        /// <summary>
        /// Copies a _width by _height area starting at the virtual-screen origin, then stretches it
        /// to the full virtual-screen size; for example, a 1920 by 1080 capture on a 3840 by 1080
        /// desktop is stretched to 3840 by 1080.
        /// </summary>
        public static Image Snip(int _height, int _width)
        {
            var area = new System.Drawing.Size(_width, _height);
            try
            {
                // A zero or negative size makes the Bitmap constructor throw, which the catch
                // turns into null.
                using (var bitMap = new Bitmap(_width, _height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb))
                {
                    using (var g = Graphics.FromImage(bitMap))
                    {
                        g.CopyFromScreen(
                            new Point(SystemInformation.VirtualScreen.X, SystemInformation.VirtualScreen.Y),
                            new Point(0, 0),
                            area);
                    }

                    // The returned ss.Image is a separate Bitmap made in OnMouseUp, so it is still
                    // usable after the screenshot and the form are disposed here.
                    using (var screenShot = ResizeImage(bitMap))
                    using (var ss = new Snippet(screenShot))
                    {
                        ss.Width = SystemInformation.VirtualScreen.Width;
                        ss.Height = SystemInformation.VirtualScreen.Height;
                        // The virtual-screen origin can be negative when a monitor sits left of or
                        // above the primary one, so positions are later offset by VirtualScreen.X
                        // and VirtualScreen.Y.
                        ss.Location = new Point(SystemInformation.VirtualScreen.X, SystemInformation.VirtualScreen.Y);
                        if (ss.ShowDialog() == DialogResult.OK)
                        {
                            return ss.Image;
                        }
                    }
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static Bitmap ResizeImage(Bitmap _bmp)
        {
            var area = new System.Drawing.Size(SystemInformation.VirtualScreen.Width, SystemInformation.VirtualScreen.Height);
            return new Bitmap(_bmp, area);
        }

        public Image Image { get; set; }

        private Rectangle rcSelect;
        private Point pntStart;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            // A press starts an empty selection and records its corner at once, so the positions
            // are set even if no drag follows.
            pntStart = e.Location;
            rcSelect = new System.Drawing.Rectangle(e.Location, new System.Drawing.Size(0, 0));
            _positionX = SystemInformation.VirtualScreen.X + rcSelect.Location.X;
            _positionY = SystemInformation.VirtualScreen.Y + rcSelect.Location.Y;

            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            // Normalising with Min and Max keeps the width and height non-negative whatever the
            // drag direction: a start of (200,150) and a pointer at (50,300) give the rectangle
            // (50,150,150,150).
            var x1 = Math.Min(e.X, pntStart.X);
            var y1 = Math.Min(e.Y, pntStart.Y);
            var x2 = Math.Max(e.X, pntStart.X);
            var y2 = Math.Max(e.Y, pntStart.Y);
            rcSelect = new System.Drawing.Rectangle(x1, y1, x2 - x1, y2 - y1);
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A click without a drag leaves a zero-size selection, so the form stays open.
            if (rcSelect.Width <= 0 || rcSelect.Height <= 0)
                return;

            Image = new System.Drawing.Bitmap(rcSelect.Width, rcSelect.Height);
            using (var g = Graphics.FromImage(Image))
            {
                // Copies the selected pixels at 1:1 from the background, which was scaled to the
                // same size the form covers.
                g.DrawImage(BackgroundImage, new System.Drawing.Rectangle(0, 0, Image.Width, Image.Height), rcSelect, GraphicsUnit.Pixel);
            }
            _positionX = SystemInformation.VirtualScreen.X + rcSelect.X;
            _positionY = SystemInformation.VirtualScreen.Y + rcSelect.Y;
            // Setting DialogResult closes the modal form, so ShowDialog in Snip returns OK.
            DialogResult = DialogResult.OK;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (var brush = new SolidBrush(Color.FromArgb(60, Color.White)))
            {
                //-- Draw the colored part of the screen.
                //-- Left.
                var selectLeft = rcSelect.X;
                // The left and right strips run the full height while the top and bottom strips
                // span only the selection's width, so no area is shaded twice.
                var selectRight = rcSelect.X + rcSelect.Width;
                var selectTop = rcSelect.Y;
                var selectBottom = rcSelect.Y + rcSelect.Height;
                e.Graphics.FillRectangle(brush, new System.Drawing.Rectangle(0, 0, selectLeft, Height));

                //-- Right.
                e.Graphics.FillRectangle(brush, new System.Drawing.Rectangle(selectRight, 0, Width - selectRight, Height));

                //-- Top.
                e.Graphics.FillRectangle(brush, new System.Drawing.Rectangle(selectLeft, 0, selectRight - selectLeft, selectTop));

                //-- Bottom.
                e.Graphics.FillRectangle(brush, new System.Drawing.Rectangle(selectLeft, selectBottom, selectRight - selectLeft, Height - selectBottom));
            }

            using (var pen = new Pen(Color.FromArgb(253, 50, 105), 3))
            {
                e.Graphics.DrawRectangle(pen, rcSelect);
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                // Cancel closes the form, and Snip then returns null.
                DialogResult = DialogResult.Cancel;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (SystemInformation.HighContrast)
            {
                //Draws the background image when System High Contrast Mode is On.
                e.Graphics.DrawImage(BackgroundImage, e.ClipRectangle);
                return;
            }
            base.OnPaintBackground(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // Snippet
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(284, 261);
            FormBorderStyle = FormBorderStyle.None;
            Name = "Snippet";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "Jalnetro Screenshot Reader";
            TopMost = true;
            ResumeLayout(false);
        }

        #endregion
    }
}
