using System;
using System.Drawing;
using System.IO;
using TELBEZO.Hive.Cms.Shared.Utils;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Brings a user-picked image to the size of HIVE's preview images (the command macro's preview).
    /// </summary>
    public static class AppResizeHelper
    {
        /// <summary>
        /// The largest width and height of a preview image, in pixels (the largest preview the program shows).
        /// </summary>
        public const int AppImageMaxSize = 200;

        /// <summary>
        /// The image scaled, keeping its proportions, so that neither side exceeds AppImageMaxSize, as PNG; an image
        /// already within it is only converted to PNG.
        /// </summary>
        public static byte[] RescaleImageToAppImageMaxSize(byte[] imageBytes)
        {
            using (var stream = new MemoryStream(imageBytes))
            using (var image = Image.FromStream(stream))
            {
                var scale = Math.Min(1.0, Math.Min((double)AppImageMaxSize / image.Width, (double)AppImageMaxSize / image.Height));
                var size = new Size(Math.Max(1, (int)Math.Round(image.Width * scale)), Math.Max(1, (int)Math.Round(image.Height * scale)));
                using (var scaled = new Bitmap(image, size))
                {
                    return ImageUtils.ConvertToBytes(scaled);
                }
            }
        }
    }
}
