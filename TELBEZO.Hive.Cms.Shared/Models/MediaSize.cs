using System;

namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>
    /// A size of a file or other media in a unit (bytes, KB, MB, GB, TB; 1 KB = 1024 bytes), to be
    /// given in another unit.
    /// </summary>
    public class MediaSize
    {
        /// <summary>
        /// The units, each 1024 times the one before.
        /// </summary>
        public enum SizeType
        {
            Bytes = 0,
            Kilobytes = 1,
            Megabytes = 2,
            Gigabytes = 3,
            Terabytes = 4
        }

        private readonly double _bytes;

        /// <param name="size">The size in the unit.</param>
        /// <param name="unit">The unit by name, case-insensitive: "bytes" ("b", "byte"), "KB", "MB", "GB", "TB", or a
        /// <see cref="SizeType"/> name.</param>
        public MediaSize(long size, string unit)
        {
            _bytes = size * Math.Pow(1024, (int)ParseUnit(unit));
        }

        /// <summary>
        /// The size in the unit.
        /// </summary>
        public double To(SizeType sizeType) => _bytes / Math.Pow(1024, (int)sizeType);

        private static SizeType ParseUnit(string unit)
        {
            switch ((unit ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "b":
                case "byte":
                case "bytes":
                    return SizeType.Bytes;
                case "kb":
                    return SizeType.Kilobytes;
                case "mb":
                    return SizeType.Megabytes;
                case "gb":
                    return SizeType.Gigabytes;
                case "tb":
                    return SizeType.Terabytes;
            }

            if (Enum.TryParse(unit, true, out SizeType sizeType) && Enum.IsDefined(typeof(SizeType), sizeType))
            {
                return sizeType;
            }

            throw new ArgumentException($"Unknown size unit '{unit}'.", nameof(unit));
        }
    }
}
