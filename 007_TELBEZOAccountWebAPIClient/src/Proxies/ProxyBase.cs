/*
 * Holds the key, user id and URI builder shared by the account proxies and turns failed HTTP
 * responses into exceptions. The constructor validates the key and base address before storing
 * anything; derived proxies build request URIs from the stored builder and pass each response here
 * before reading its body.
 */
using System;
using System.Net;
using System.Net.Http;
using TELBEZO.Account.Data.Exceptions;
using TELBEZO.Account.Data.Models;

namespace TELBEZO.Account.WebAPI.Client.Proxies
{
    public abstract class ProxyBase
    {
        internal readonly AccountsUriBuilder UriBuilder;
        protected readonly Guid UserId;
        protected readonly string Key;

        public ProxyBase(string key, string baseUri, Guid userId)
        {
            AccountAuthentication.ValidateToken(key);

            if (string.IsNullOrWhiteSpace(baseUri)) { throw new ArgumentNullException(nameof(baseUri)); }

            Key = key;
            UriBuilder = new AccountsUriBuilder(baseUri);
            UserId = userId;
        }

        /// <summary>
        /// Checks run in order: a success status returns at once, a 404 gets a fixed message, an
        /// HTML body is thrown as raw text, and otherwise the body is read as an error model whose
        /// Message wins unless blank.
        /// </summary>
        protected void ValidateSuccessStatus(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode) { return; }

            if (response.StatusCode == HttpStatusCode.NotFound) { throw new TelbezoAccountException("The requested resource does not exist."); }

            if (response.Content.Headers.ContentType.MediaType == "text/html") { throw new Exception(response.Content.ReadAsStringAsync().Result); }

            var errorMessage = response.Content.ReadAsAsync<TELBEZOAccountErrorMessage>().Result;

            if (!string.IsNullOrWhiteSpace(errorMessage.Message)) { throw new TelbezoAccountException(errorMessage.Message); }

            throw new TelbezoAccountException(errorMessage.ExceptionMessage);
        }
    }
}
