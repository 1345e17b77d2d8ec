/*
 * Calls the session endpoints of the account service for one key and user. Each method checks its
 * arguments, builds a URI from the inherited builder, sends the request through a client created
 * for that call, checks the status through the base class, then deserializes the body.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Threading.Tasks;
using TELBEZO.Account.Data.Models;

namespace TELBEZO.Account.WebAPI.Client.Proxies
{
    public class SessionProxy : ProxyBase
    {
        public SessionProxy(string key, string baseUri, Guid userId)
            : base(key, baseUri, userId)
        {
        }

        public async Task<List<SessionInfo>> GetAllAsync(int page, int itemsPerPage)
        {
            // Only negative values are rejected, so zero passes both checks and is sent as is.
            if (page < 0) throw new ArgumentException("Value cannot be below zero");
            if (itemsPerPage < 0) throw new ArgumentException("Value cannot be below zero");

            var queryDictionary = new System.Collections.Generic.Dictionary<string, string> { { "page", page.ToString() }, { "itemsPerPage", itemsPerPage.ToString() } };
            var requestUri = UriBuilder.BuildUri(queryDictionary);

            var response = await AccountClient.CreateHttpClient(Key, UserId).GetAsync(requestUri);

            ValidateSuccessStatus(response);

            return await response.Content.ReadAsAsync<List<SessionInfo>>();
        }

        public async Task<Session> AssertValidSessionAsync(Guid sessionId)
        {
            if (sessionId == Guid.Empty) throw new ArgumentException("Value cannot be empty", nameof(sessionId));

            var pathSegments = new List<string> { "AssertValidSession" };

            var requestUri = UriBuilder.BuildUri(pathSegments);

            // The session id travels as the JSON body of a POST to the AssertValidSession path,
            // not as a query value.
            var response = await AccountClient.CreateHttpClient(Key, UserId).PostAsJsonAsync(requestUri, sessionId);

            ValidateSuccessStatus(response);

            return await response.Content.ReadAsAsync<Session>();
        }
    }
}
