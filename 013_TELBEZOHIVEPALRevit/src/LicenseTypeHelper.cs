/*
 * Asks a licensing web endpoint whether data for the given organization should be posted and
 * returns the reply parsed as a boolean. A timeout, a failed request or a body that is not a
 * boolean all give false.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace TELBEZO.HIVE.PAL.Revit
{
	public class LicenseTypeHelper
	{
        /// <summary>
        /// Gets whether the posted data should be collected.
        /// </summary>
        /// <param name="orgId">the org id for the query</param>
        /// <returns>whether data should be posted</returns>
        public async static Task<bool> GetShouldPostDataAsync(Guid orgId)
        {
            var shouldPostData = false;

            var baseUri = TELBEZO.PAL.Shared.FormatUri.BaseUri("Base", "absapi", "App");

            var endpoint = $"{baseUri}/Licensing/GetShouldPostDataAsync?orgId={orgId}";

            using (var httpClient = new HttpClient())
            {
                try
                {
                    // A request slower than 45 seconds throws and ends in the catch, which returns
                    // false.
                    httpClient.Timeout = TimeSpan.FromSeconds(45);

                    var result = await httpClient.GetAsync(endpoint);

                    // The status code is not checked, so only the body text decides; it must parse
                    // as true or false, ignoring case.
                    if (bool.TryParse(await result.Content.ReadAsStringAsync(), out var should))
                    {
                        shouldPostData = should;
                    }
                    else
                    {
                        shouldPostData = false;
                    }
                }
                catch
                {
                    shouldPostData = false;
                }
            }

            return shouldPostData;
        }
	}
}
