using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace TELBEZO.Account.WebAPI.Client
{
    /// <summary>
    /// Class that wraps up the URL so we can access this URL by calling specific methods.
    /// </summary>
    internal class AccountsUriBuilder
    {
        // The URL to access this service (www.service.example/api/anotheritem).
        private readonly string _serviceUrl;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountsUriBuilder" /> class.
        /// </summary>
        /// <param name="serviceUrl">Service's url.</param>
        /// <exception cref="ArgumentNullException">If the service url is null or empty.</exception>
        internal AccountsUriBuilder(string serviceUrl)
        {
            // Whitespace-only urls are rejected as well as null or empty ones, so every built Uri
            // starts with a non-blank base.
            if (string.IsNullOrWhiteSpace(serviceUrl))
            {
                throw new ArgumentNullException(nameof(serviceUrl));
            }

            // The url is stored as given, so a base that already ends in '/' will produce a double
            // slash once BuildUri appends path segments.
            this._serviceUrl = serviceUrl;
        }

        /// <summary>
        /// Gets the service URL.
        /// </summary>
        /// <returns>The service URL.</returns>
        internal string GetBaseUrl()
        {
            return this._serviceUrl;
        }

        /// <summary>
        /// Returns the Uri for this service plus the variable list of strings appended to it.
        /// </summary>
        /// <param name="servicePath">The service's strings.</param>
        /// <returns>The string variable list of strings appended to the Uri.</returns>
        internal string BuildUri(ICollection<string> servicePath)
        {
            return this.BuildUri(servicePath, null);
        }

        /// <summary>
        /// Returns the Uri for this service plus the variable list of query string parameters appended to it.
        /// </summary>
        /// <param name="inputParameters">The service input parameters.</param>
        /// <returns>The string variable list of query string parameters appended to the Uri.</returns>
        internal string BuildUri(IDictionary<string, string> inputParameters)
        {
            return this.BuildUri(null, inputParameters);
        }

        internal string BuildUrl(ICollection<string> servicePath)
        {
            return this.BuildUri(servicePath);
        }

        internal string BuildRequestUri(ICollection<string> servicePath)
        {
            return this.BuildUri(servicePath);
        }

        internal string JoinAsQueryString(ICollection<string> servicePath, IDictionary<string, string> inputParameters = null)
        {
            return this.BuildUri(servicePath, inputParameters);
        }

        /// <summary>
        /// Returns the Uri for this service plus the variable list of strings appended to it.
        /// </summary>
        /// <param name="servicePath">The service's strings.</param>
        /// <param name="inputParameters">The service input parameters.</param>
        /// <returns>The string variable list of paths appended to the Uri.</returns>
        internal string BuildUri(ICollection<string> servicePath, IDictionary<string, string> inputParameters)
        {
            var uri = new StringBuilder();

            uri.Append(this.GetBaseUrl());

            // Build the service path.
            if (servicePath != null && servicePath.Any())
            {
                foreach (var valuePath in servicePath)
                {
                    // Segments are appended without escaping, so a segment holding '/', '?' or
                    // spaces changes the resulting path.
                    uri.Append('/');
                    uri.Append(valuePath);
                }
            }

            // Add a slash at the end to handle no path and to add a trailing slash if a path is passed in.
            uri.Append('/');

            // Build the query string parameters.
            if (inputParameters != null && inputParameters.Any())
            {
                // ParseQueryString on an empty string yields a collection whose ToString
                // url-encodes keys and values, e.g. {"a b":"x&y"} becomes "a+b=x%26y".
                var queryString = HttpUtility.ParseQueryString(string.Empty);
                foreach (var inputParameter in inputParameters)
                {
                    // The indexer overwrites, so each key appears once. A null value is stored as
                    // given rather than skipped.
                    queryString[inputParameter.Key] = inputParameter.Value;
                }

                // The '?' comes after the trailing '/', giving ".../version/?a=1".
                uri.Append("?");
                uri.Append(queryString);
            }

            return uri.ToString();
        }
    }
}
