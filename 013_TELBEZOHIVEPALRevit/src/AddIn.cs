/*
 * Lazily loads the product deployment data from a named product folder under the directory of the
 * executing assembly, then caches it. Static fields hold the project id and product and
 * subscription names.
 */
using System;
using System.IO;
using System.Reflection;
using TELBEZO.Products.Data;
using TELBEZO.PAL.Shared;
using TELBEZO.HIVE.PAL;
using Autodesk.Revit.DB;
using System.Runtime.InteropServices;
using TELBEZO.Analytics.Client;
using System.Management;

namespace TELBEZO.HIVE.PAL.Revit
{
    internal static partial class AddIn
    {
        /// <summary>
        /// Stays null until Deployment is first read.
        /// </summary>
        private static ProductDeploymentData _deploymentData;
        internal static Guid ProjectId;
        internal static string ProductName;
        internal static string ProductKey;
        internal static string SubsName;

        private const string _productFolderName = "TELBEZO.HIVE.PAL.Revit2021";

        internal static ProductDeploymentData Deployment
        {
            get
            {
                // Loading happens only on the first read, and later reads return the cached
                // instance.
                if (_deploymentData == null)
                {
                    // The directory of the running assembly's file is the root path passed to the
                    // loader.
                    var rootFolderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    _deploymentData = ProductDeploymentData.LoadFromProductFolder(_productFolderName, rootFolderPath);
                }
                return _deploymentData;
            }
        }
    }
}
