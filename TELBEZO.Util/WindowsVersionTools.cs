/*
 * Builds a readable Windows version string from the registry, falling back to the OS version,
 * masks e-mail user parts and secret settings in text, and passes JSON calls through to
 * Newtonsoft; the three classes share no state.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace TELBEZO.Util
{
    public static class WindowsVersionTools
    {
        /// <summary>
        /// The Windows product name and build from the registry (e.g. "Windows 10 Pro 22H2 (19045)"), else the OS version.
        /// </summary>
        public static string GetWindowsVersion()
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    // A missing key gives null through ?., so the method falls through to the OS
                    // version.
                    var product = key?.GetValue("ProductName") as string;
                    if (!string.IsNullOrEmpty(product))
                    {
                        // DisplayVersion is tried first, and ReleaseId only when DisplayVersion is
                        // missing or not a string.
                        var release = key.GetValue("DisplayVersion") as string ?? key.GetValue("ReleaseId") as string;
                        var build = key.GetValue("CurrentBuild") as string;
                        // Each missing part is dropped with its separator: product "Windows 10
                        // Pro", no release and build "19045" give "Windows 10 Pro (19045)".
                        return product + (string.IsNullOrEmpty(release) ? string.Empty : " " + release) + (string.IsNullOrEmpty(build) ? string.Empty : " (" + build + ")");
                    }
                }
            }
            catch (Exception)
            {
                // No registry: the OS version below.
            }

            // Reached after an exception, a missing key or an empty ProductName.
            return Environment.OSVersion.VersionString;
        }
    }

    public static class SensitiveDataUtility
    {
        /// <summary>
        /// Group 1 captures the domain, so the replacement keeps it and only the part before @
        /// becomes ***.
        /// </summary>
        private static readonly Regex Email = new Regex(@"[A-Za-z0-9._%+-]+@([A-Za-z0-9.-]+\.[A-Za-z]{2,})");
        /// <summary>
        /// Group 1 keeps the setting's name while the separator and value are replaced: "Token:
        /// abc" becomes "Token=***".
        /// </summary>
        private static readonly Regex Secret = new Regex(@"(?i)\b(password|pwd|token|secret|apikey)\s*[=:]\s*\S+");

        /// <summary>
        /// The text with the user part of e-mail addresses and the values of password/token/secret settings masked.
        /// </summary>
        public static string SanitizeStringContent(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return content;
            }

            content = Email.Replace(content, "***@$1");
            return Secret.Replace(content, "$1=***");
        }
    }

    public static class JsonConvertWrapper
    {
        public static string SerializeObject(object value, JsonSerializerSettings settings = null) => JsonConvert.SerializeObject(value, settings);

        public static T DeserializeObject<T>(string json, JsonSerializerSettings settings = null) => JsonConvert.DeserializeObject<T>(json, settings);
    }
}
