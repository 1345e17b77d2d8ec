using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Helper class used to capture bitmaps of the screen
    /// </summary>
    public static class Screenshot
    {
        /// <summary>
        /// Captures a bitmap of all of the monitors that are attached to this computer
        /// </summary>
        /// <returns>a <see cref="Bitmap"/> of what everything looks like from up above</returns>
        public static Bitmap CaptureAllScreens()
        {
            // VirtualScreen spans every monitor, and its Left and Top can be negative when a
            // monitor sits left of or above the primary one.
            var fullBounds = SystemInformation.VirtualScreen;
            var bitmap = new Bitmap(fullBounds.Width, fullBounds.Height, PixelFormat.Format32bppPArgb);

            using (var graphics = Graphics.FromImage(bitmap))
            {
                // Copying from the virtual screen's top-left corner to 0,0 shifts any negative
                // origin so that all monitors land inside the bitmap.
                graphics.CopyFromScreen(fullBounds.Left, fullBounds.Top, 0, 0, bitmap.Size);
            }
            // The caller owns the returned bitmap and must dispose it.
            return bitmap;
        }
    }
}
