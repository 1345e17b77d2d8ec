using System;
using System.Text;

namespace TELBEZO.Hive.Cms.Shared.Extensions
{
    /// <summary>URL-safe Base64 (RFC 4648 §5, no padding), used to put file paths into routes.</summary>
    public static class Base64Url
    {
        public static string Encode(byte[] bytes) =>
            Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        public static byte[] Decode(string text)
        {
            var s = text.Replace('-', '+').Replace('_', '/');
            switch (s.Length % 4)
            {
                case 2: s += "=="; break;
                case 3: s += "="; break;
            }
            return Convert.FromBase64String(s);
        }

        public static string EncodeString(string text) => Encode(Encoding.UTF8.GetBytes(text ?? string.Empty));

        public static string DecodeString(string text) => Encoding.UTF8.GetString(Decode(text ?? string.Empty));
    }
}
