using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;

namespace TELBEZO.Hive.Cms.Shared.Utils
{
    public static class ImageUtils
    {
        /// <summary>
        /// The bytes of an image file.
        /// </summary>
        public static byte[] ConvertToBytes(this string imageFilePath)
        {
            return File.ReadAllBytes(imageFilePath);
        }

        /// <summary>
        /// An image as PNG bytes.
        /// </summary>
        public static byte[] ConvertToBytes(Image image)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// A WPF image as PNG bytes.
        /// </summary>
        public static byte[] ConvertToBytes(BitmapSource image)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// An image embedded in the calling assembly, by its resource name; none when it has no such resource.
        /// </summary>
        public static Bitmap ConvertToBitmap(string resourceName)
        {
            var stream = Assembly.GetCallingAssembly().GetManifestResourceStream(resourceName);
            return stream == null ? null : new Bitmap(stream);
        }

        /// <summary>
        /// An image as a WPF image.
        /// </summary>
        public static BitmapImage ConvertToBitmapImage(Image image)
        {
            var result = new BitmapImage();
            result.BeginInit();
            result.StreamSource = new MemoryStream(ConvertToBytes(image));
            result.CacheOption = BitmapCacheOption.OnLoad;
            result.EndInit();
            return result;
        }
    }
}
