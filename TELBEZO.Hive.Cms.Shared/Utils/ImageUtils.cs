using System.IO;

namespace TELBEZO.Hive.Cms.Shared.Utils
{
    public static class ImageUtils
    {
        /// <summary>
        /// The bytes of an image file.
        /// </summary>
        public static byte[] ConvertToBytes(string imageFilePath)
        {
            return File.ReadAllBytes(imageFilePath);
        }
    }
}
