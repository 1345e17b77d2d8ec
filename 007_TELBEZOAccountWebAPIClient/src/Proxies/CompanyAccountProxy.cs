/*
 * Wraps the account web API's company routes as typed calls. Each method builds a list of path
 * segments and has UriBuilder turn them into a request URI. It sends the request through an HTTP
 * client made by AccountClient from the proxy's Key and UserId, checks the response with
 * ValidateSuccessStatus, and then reads the body into the model type. The async methods await each
 * step, while their synchronous twins block on .Result. The two AD sync methods move DataSet
 * contents as XML strings rather than as JSON models.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using TELBEZO.Account.ActiveDirectory;
using TELBEZO.Account.Data.Models;
using TELBEZO.Util.LoggingTools;

#pragma warning disable 1591

namespace TELBEZO.Account.WebAPI.Client.Proxies
{
	/// <summary>
	/// Key and UserId go to the base constructor and are reused for every request this class sends.
	/// </summary>
	public class CompanyAccountProxy : ProxyBase
	{
		public CompanyAccountProxy(string key, string baseUri, Guid userId)
			: base(key, baseUri, userId)
		{
		}

		/// <summary>
		/// Passes Global.DesktopAuthenticationType as the key, so callers without a key of their
		/// own get that authentication type.
		/// </summary>
		public CompanyAccountProxy(string baseUri, Guid userId)
			: this(Global.DesktopAuthenticationType, baseUri, userId)
		{
		}

		public async Task<CompanyAccount> GetByIdAsync(Guid companyId)
		{
			// The id is the only path segment, written in the Guid's default hyphenated form.
			var uriParts = new List<string> { companyId.ToString() };
			var requestUri = UriBuilder.BuildRequestUri( uriParts );
			var response = await AccountClient.CreateHttpClient( Key, UserId ).GetAsync( requestUri );
			ValidateSuccessStatus( response );
			return await response.Content.ReadAsAsync<CompanyAccount>();
		}

		public CompanyAccount GetById( Guid companyId )
		{
			var uriParts = new List<string> { companyId.ToString() };
			string requestUri = UriBuilder.BuildRequestUri( uriParts );
			// Blocks the calling thread until the response arrives. A failed task surfaces here as
			// an AggregateException rather than as the inner exception.
			var response = AccountClient.CreateHttpClient( Key, UserId ).GetAsync( requestUri ).Result;
			ValidateSuccessStatus( response );
			return response.Content.ReadAsAsync<CompanyAccount>().Result;
		}

		public async Task<CompanyAccount> GetByNameAsync( string companyName )
		{
			// The name is used as the segment unchanged, giving the same single-segment shape as
			// GetByIdAsync but with text in place of an id.
			var uriParts = new List<string> { companyName };
			var requestUri = UriBuilder.BuildRequestUri( uriParts );
			var response = await AccountClient.CreateHttpClient( Key, UserId ).GetAsync( requestUri );
			ValidateSuccessStatus( response );
			return await response.Content.ReadAsAsync<CompanyAccount>();
		}

		public async Task<List<CompanyAccount>> GetAllAsync()
		{
			// GetAll is built into a full request URI the same way as the other routes.
			var uriParts = new List<string> { "GetAll" };
			var requestUri = UriBuilder.BuildRequestUri( uriParts );
			var response = await AccountClient.CreateHttpClient( Key, UserId ).GetAsync( requestUri ); 
			ValidateSuccessStatus( response );
			return await response.Content.ReadAsAsync<List<CompanyAccount>>(); 
		}

		public async Task<List<UserAccount>> GetUsersAsync( Guid companyId )
		{
			// Segment order matters: the company id comes first and Users second.
			var uriParts = new List<string> { companyId.ToString(), "Users" };
			string requestUri = UriBuilder.BuildRequestUri( uriParts );
			var response = await AccountClient.CreateHttpClient( Key, UserId ).GetAsync( requestUri );
			ValidateSuccessStatus( response );
			return await response.Content.ReadAsAsync<List<UserAccount>>();
		}

		public List<UserAccount> GetUsers( Guid companyId )
		{
			var uriParts = new List<string> { companyId.ToString(), "Users" };
			var requestUri = UriBuilder.BuildRequestUri( uriParts );
			var response = AccountClient.CreateHttpClient( Key, UserId ).GetAsync( requestUri ).Result;
			ValidateSuccessStatus( response );
			return response.Content.ReadAsAsync<List<UserAccount>>().Result;
		}

		public async Task<List<UserGroup>> GetUserGroupsAsync( Guid companyId )
		{
			var uriParts = new List<string> { companyId.ToString(), "UserGroups" };
			string requestUri = UriBuilder.BuildRequestUri( uriParts );
			var response = await AccountClient.CreateHttpClient( Key, UserId ).GetAsync( requestUri );
			ValidateSuccessStatus( response );
			return await response.Content.ReadAsAsync<List<UserGroup>>();
		}

		public List<UserGroup> GetUserGroups( Guid companyId )
		{
			var uriParts = new List<string> { companyId.ToString(), "UserGroups" };
			string requestUri = UriBuilder.BuildRequestUri( uriParts );
			var response = AccountClient.CreateHttpClient( Key, UserId ).GetAsync( requestUri ).Result;
			ValidateSuccessStatus( response );
			return response.Content.ReadAsAsync<List<UserGroup>>().Result;
		}


		public ADSyncGroupsAndUsers GetADSyncUsersAndGroups( Guid userId )
		{
			// The route uses the userId argument, while the HTTP client is still created with the
			// proxy's own UserId, so the two can differ.
			List<string> uriParts = new List<string> { "ADSync", userId.ToString() };
			string requestUri = UriBuilder.BuildRequestUri( uriParts );
			var response = AccountClient.CreateHttpClient( Key, UserId ).GetAsync( requestUri ).Result;
			ValidateSuccessStatus( response );
			return response.Content.ReadAsAsync<ADSyncGroupsAndUsers>().Result;
		}

		public EventLoggingDS ApplyADSyncUpdate( Guid userId, ADGroupsAndUsersDS adGroupsAndUsersDS )
		{
			var uriParts = new List<string> { "ADSync", userId.ToString() };
			string requestUri = UriBuilder.BuildRequestUri( uriParts );
			// The DataSet is written out as an XML string, and PUT then sends that string as a
			// JSON string body.
			var stringWriter = new System.IO.StringWriter();
			adGroupsAndUsersDS.WriteXml( stringWriter );
			var xmlData = stringWriter.ToString();

			var response = AccountClient.CreateHttpClient( Key, UserId ).PutAsJsonAsync( requestUri, xmlData ).Result;
			ValidateSuccessStatus( response );
			// The reply is read as a JSON string that holds XML, which is then loaded into a new
			// EventLoggingDS.
			string strData = response.Content.ReadAsAsync<string>().Result;
			EventLoggingDS eventLog = new EventLoggingDS();
			System.IO.StringReader stringReader = new System.IO.StringReader( strData );
			eventLog.ReadXml( stringReader );
			
			// Marks the loaded rows as unchanged, so the returned DataSet reports no pending
			// changes to its caller.
			eventLog.AcceptChanges();
			return eventLog;
		}
	}
}
