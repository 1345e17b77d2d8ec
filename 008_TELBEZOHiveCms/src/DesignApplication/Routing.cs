using System;
using TELBEZO.Hive.Cms.UI.Shared;

namespace TELBEZO.Hive.Cms.Network
{
    /// <summary>
    /// Addresses of the web API that the AutoCAD add-in (the Hive connector) hosts in the user's
    /// AutoCAD: it listens on http://localhost:{port}/, the port derived from the AutoCAD
    /// process id by HiveCmsServiceHelper.ProcessToPortConverter, as the add-in itself does when
    /// it starts its web API.
    /// </summary>
    public static class Routing
    {
        /// <summary>
        /// AutoCAD's process name, without ".exe".
        /// </summary>
        public const string AcadProcessName = "acad";

        /// <summary>
        /// The absolute address of a route of the add-in's web API in the current user's AutoCAD.
        /// Throws InvalidOperationException when the user runs no AutoCAD.
        /// </summary>
        public static string Hive_Connector_Api(string route)
        {
            if (route == null)
                throw new ArgumentNullException(nameof(route));

            // -1: no such process; 0: only other users' processes.
            var processId = HiveCmsServiceHelper.FindUserProcessId(AcadProcessName);
            if (processId <= 0)
                throw new InvalidOperationException("AutoCAD is not running for the current user.");

            return Hive_Connector_Api(processId, route);
        }

        /// <summary>
        /// The absolute address of a route of the add-in's web API in the AutoCAD process with
        /// this id, e.g. process 12345 and "api/design-application/available" give
        /// "http://localhost:12345/api/design-application/available".
        /// </summary>
        public static string Hive_Connector_Api(int processId, string route)
        {
            if (route == null)
                throw new ArgumentNullException(nameof(route));

            var port = HiveCmsServiceHelper.ProcessToPortConverter(processId);
            return $"http://localhost:{port}/" + route.TrimStart('/');
        }
    }
}
