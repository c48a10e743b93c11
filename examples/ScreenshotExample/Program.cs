using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using ScreenShotOCRUtils;

namespace ScreenshotExample
{
    /// <summary>
    /// Snips a region of the virtual screen, saves it as PNG in the temp folder, and hands an RTF
    /// that names the image to Word through ScreenshotWordExportHelper.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main()
        {
            var screen = SystemInformation.VirtualScreen;
            Image image = Snippet.Snip(screen.Height, screen.Width);
            if (image == null)
            {
                Console.WriteLine("Snip cancelled.");
                return 1;
            }

            string png = Path.Combine(Path.GetTempPath(), "ScreenshotExample.png");
            image.Save(png, ImageFormat.Png);
            Console.WriteLine("Region " + image.Width + "x" + image.Height + " at (" + Snippet.PositionX + ", " + Snippet.PositionY + ") saved to " + png);

            string rtf = Path.Combine(Path.GetTempPath(), "ScreenshotExample.rtf");
            File.WriteAllText(rtf, @"{\rtf1\ansi Screenshot " + image.Width + "x" + image.Height + ": " + png.Replace(@"\", @"\\") + @"\par}");
            string error;
            if (!ScreenshotWordExportHelper.DeliverToWord(rtf, false, out error))
            {
                Console.WriteLine("DeliverToWord failed: " + error);
                return 2;
            }
            Console.WriteLine("DeliverToWord handed on " + rtf);
            return 0;
        }
    }
}
