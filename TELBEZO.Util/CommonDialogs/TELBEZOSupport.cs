using System;
using System.Diagnostics;
using System.Reflection;

namespace TELBEZO.Util.CommonDialogs
{
    /// <summary>
    /// Contact with TELBEZO support: the support center's feedback form, opened in the browser with the product filled in.
    /// </summary>
    public static class TELBEZOSupport
    {
        private const string FeedbackFormUrl = "https://supportcenter.example/submitfeedback.aspx?";

        /// <summary>
        /// Opens the feedback form about an item of a product (its support type and release year), with the version of
        /// the calling assembly.
        /// </summary>
        public static void ContactSupport(TELBEZOSupportType supportType, string year, string itemName, Assembly assembly)
        {
            string subject = supportType + " " + itemName + " " + year;
            string url = FeedbackFormUrl + "Subject=" + Uri.EscapeDataString(subject) + "&ProductVersion=" + Uri.EscapeDataString(assembly.GetName().Version.ToString());
            // Windows opens an address in the user's browser; elsewhere the desktop's opener does.
            if (Environment.OSVersion.Platform == PlatformID.Unix) { Process.Start("xdg-open", url); } else { Process.Start(url); }
        }
    }
}
