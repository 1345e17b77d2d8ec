/*
 * Holds static state and helpers shared across the tool: a fixed tool identifier, a button
 * highlight colour, and object-typed fields for settings, shared-parameter helpers, the data
 * folder and product data. As written, the value-returning helpers return null, the license check
 * returns true, and the void helpers do nothing, so callers get no data back from any of them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TELBEZO.Client.Shared;
using TELBEZO.Licensing.Client;
using TELBEZO.Products.Data;
using TELBEZO.RET.SuiteSettingsDAL;
using TELBEZO.Revit.SharedParametersFileTools;
using TELBEZO.Util.CommonDialogs;
using TELBEZO.Util.DebugTools;

namespace RevitFamilyTools
{
    internal class Common
    {

        #region Common Global Variables & Constants

        /// <summary>
        /// Parsed once from a constant string, so the same identifier is produced on every run.
        /// </summary>
        internal static Guid ToolId = new Guid("891e5309-c112-4cfa-9dea-a22d924a9f08");
        /// <summary>
        /// RGB 192, 192, 255, fully opaque because the three-argument FromArgb sets alpha to 255.
        /// </summary>
        public static System.Drawing.Color BUTTON_HIGHLIGHT = System.Drawing.Color.FromArgb(192, 192, 255);

        /// <summary>
        /// Typed as object, so callers must cast before using any of these fields.
        /// </summary>
        internal static object m_SuiteSettingsDAL = null;
        internal static object g_SharedParametersFileFunctions = null;
        internal static object g_SharedParametersBLL = null;

        #endregion

        #region Common Data Objects

        /// <summary>
        /// Starts as an empty string, but because it is typed object, values of any type can be
        /// assigned later.
        /// </summary>
        internal static object m_SuitesDataFolder = string.Empty;
        private static object m_ProductData = null;

        #endregion

        internal static string GetProductDataFolder()
        {
            // Returns null, so callers must check before treating the result as a folder path.
            return null;
        }

        internal static ProductDeploymentData ProductData
        {
            get
            {
                return null;
            }
        }

        internal static string GetApplicationDisplayName()
        {
            return null;
        }

        internal static string ApplicationDescription
        {
            get
            {
                return null;
            }
        }

        internal static string GetApplicensingUtilsAuthorizationKey()
        {
            return null;
        }

        internal static string GetLicensingAuthorizationKey()
        {
            return null;
        }

        /// <summary>
        /// The ref parameters let this replace the caller's manager and flag; as written it leaves
        /// both unchanged.
        /// </summary>
        internal static void InitializeLicensing(ref TELBEZO.Licensing.Client.LicenseManager licenseManager, ref bool licenseAcquired, object overrideProductDataFolder, IWin32Window ownerForm = null)
        {
        }

        /// <summary>
        /// Returns true for any argument, including null.
        /// </summary>
        internal static bool LicenseIsStillValid(object licenseManager)
        {
            return true;
        }

        internal static SuiteSettingsDAL GetSuiteSettingsDAL(object suiteFolder)
        {
            return null;
        }

        internal static void CopyGridToClipboard(object Grid)
        {
        }

        internal static SharedParametersFileFunctions GetSharedParametersFileFunctions()
        {
            return null;
        }

        internal static SharedParametersBLL GetSharedParametersBLL()
        {
            return null;
        }

        internal static string GenerateParametersConflictListReport(object Conflicts)
        {
            return null;
        }

        internal static void ShowException(object ex, object actionBeingTaken, object parentWindow)
        {
        }

        /// <summary>
        /// Returns null rather than an empty list, so callers that iterate the result must guard
        /// against null.
        /// </summary>
        internal static List<string> GetFiles(object root, object searchPattern, bool recursive)
        {
            return null;
        }

        internal static void ContactSupport(TELBEZOSupportType supportType, object parentForm)
        {
        }

    }
}
