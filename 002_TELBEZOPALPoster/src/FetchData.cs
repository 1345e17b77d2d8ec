namespace TELBEZO.PAL.Poster
{
    #region Namespaces

    using TELBEZO.PAL.Shared;
    using TELBEZO.PAL.Shared.Projects;
    using TELBEZO.Util.DebugTools;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading.Tasks;

    #endregion Namespaces

    /// <summary>
    /// The <c> FetchData </c> Class is responsible for pulling data from the WebSQLServices.
    /// </summary>
    public class FetchData
    {
        #region METHODS

        /// <summary>
        /// Retrieves Organization Settings from the Server
        /// </summary>
        /// <param name="orgId">The Organization ID</param>
        /// <param name="key">The Key for Getting Settings</param>
        /// <returns> A Task Containing the Org Log Setting Object Need to continue to PLog Tracker Log</returns>
        public static async Task<LogSettingObj> FetchOrgSettingsAsync(Guid orgId, string key)
        {
            #region [1] Get Log Settings

            // Sends the organization id as a query parameter; the service is expected to return a
            // JSON array with one settings entry per organization.
            List<LogSettingObj> _logSettings = await _CallProxyGetList<LogSettingObj>(
                url: $"{SettingsService.Endpoint}/GetOrgSettingsByOrgIdAsync?orgGuid={orgId}",
                key
            );

            #endregion [1] Get Log Settings

            // Only the first entry is used. An empty array makes this throw
            // ArgumentOutOfRangeException, and a JSON "null" body makes this throw
            // NullReferenceException.
            return _logSettings[0];
        } // endOf FetchOrgSettingsAsync

        /// <summary>
        /// Retrieves a List of All Projects from the Server that a Particular Organization is Allowed To Use.
        /// </summary>
        /// <param name="orgId">The Organization ID</param>
        /// <param name="key">The Key for Getting Settings</param>
        /// <returns>A Task Containing the Project List</returns>
        public static async Task<List<QryProjectPathObj>> FetchProjectPathsAsync(Guid orgId, string key)
        {
            // Final List
            List<QryProjectPathObj> projectList = await _CallProxyGetList<QryProjectPathObj>(
                url: $"{SettingsService.Endpoint}/GetOrgProjectsByOrgIdAsync?orgGuid={orgId}",
                key
            );

            // This can be null when the service body is the JSON literal null; an empty array
            // gives an empty list.
            return projectList;
        } // endOf FetchProjectPathsAsync

        /// <summary>
        /// Makes a request to retrieve a JSON Array from the WebServices and Deserializes it into a List of the
        /// <c>T</c> (generic) Type given to specify the returned object type.
        /// </summary>
        /// <typeparam name="T">The object Type of the Items Returned in the List</typeparam>
        /// <param name="url">The Web Service URL</param>
        /// <param name="key">The Azure Function Authorization Code Key which Permits Usage</param>
        private static async Task<List<T>> _CallProxyGetList<T>(object url, object key, bool isList = false)
        {
            // Every failure, whether network, HTTP status or JSON, ends in the same generic
            // exception after a broadcast, so callers cannot tell the causes apart.
            try
            {
                #region [1] Initialize

                // A new HttpClient is made and disposed on each call, so no headers or connections
                // are shared between requests.
                using (HttpClient proxy = new HttpClient())
                {
                    // The function key travels as a request header rather than in the URL. A null
                    // key throws here, and that is caught below.
                    proxy.DefaultRequestHeaders.Add(ConfigCore.FUNCTION_AUTH_KEY_HEADER, key.ToString());

                    // Make Method Call.
                    HttpResponseMessage responseObj = await proxy.GetAsync(url.ToString());

                    if (responseObj.IsSuccessStatusCode)
                    {
                        string json_str = await responseObj.Content.ReadAsStringAsync();
                        // The body must be a JSON array of T; a single object fails to deserialize
                        // and goes to the catch.
                        List<T> list = JsonConvert.DeserializeObject<List<T>>(json_str);

                        return list;
                    } // endif
                    else
                    {
                        throw new HttpRequestException("Message: " + responseObj.ReasonPhrase);
                    } // endElse
                } // endUsingRequest

                #endregion [1] Initialize
            } // endTry
            catch (Exception ex)
            {
                #region [1.1] Debug Diagnostics

                CDebugObject debug = new CDebugObject();
                debug.StrClassName = typeof(FetchData).Assembly.ManifestModule.Name;
                debug.StrMethodName = nameof(_CallProxyGetList);
                debug.AddMessage("Original Exception", ex);
                BroadcastMessageService.EmitAlertBroadcastMessage(debug);

                #endregion [1.1]  Debug Diagnostics

                #region [1.2] Throw Exception

                throw new Exception("JSON GET Reader for List Failed.");

                #endregion [1.2] Throw Exception
            } // endCatch
        } // endMethod _CallProxyGetList
    }
    #endregion METHODS
}
