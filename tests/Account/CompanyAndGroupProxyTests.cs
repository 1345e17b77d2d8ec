/*
 * Checks the routes, verbs and bodies that CompanyAccountProxy and UserGroupProxy send, with
 * TestServer queuing replies and recording the last request. Every route sits under /api/ on the
 * proxy's base address, and sync and async forms share one reply. The AD-sync test also shows how
 * an ADGroupsAndUsersDS snapshot is sent and how the event-log DataSet comes back.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TELBEZO.Account.ActiveDirectory;
using TELBEZO.Account.Data.Models;
using TELBEZO.Account.WebAPI.Client.Proxies;
using Xunit;

namespace Program.Tests.Account
{
    public class CompanyAndGroupProxyTests
    {
        private readonly Guid _userId = Guid.NewGuid();
        private readonly Guid _id = Guid.NewGuid();

        [Fact]
        public async Task CompanyAccountProxy_gets_companies_their_users_and_groups()
        {
            using (var server = new TestServer())
            {
                var proxy = new CompanyAccountProxy("NTLM", server.BaseUri, _userId);

                server.Reply("{\"Email\":\"info@acme.example\"}");
                Assert.Equal("info@acme.example", proxy.GetById(_id).Email);
                // An id route is the GUID's default text followed by a slash.
                server.AssertLast("GET", "/api/" + _id + "/", _userId);
                Assert.Equal("info@acme.example", (await proxy.GetByIdAsync(_id)).Email);
                server.AssertLast("GET", "/api/" + _id + "/", _userId);
                Assert.Equal("info@acme.example", (await proxy.GetByNameAsync("Acme")).Email);
                // A company name goes into the path as it is.
                server.AssertLast("GET", "/api/Acme/", _userId);

                server.Reply("[{\"Email\":\"ann@acme.example\"}]");
                Assert.Equal("ann@acme.example", proxy.GetUsers(_id)[0].Email);
                server.AssertLast("GET", "/api/" + _id + "/Users/", _userId);
                Assert.Single(await proxy.GetUsersAsync(_id));
                server.AssertLast("GET", "/api/" + _id + "/Users/", _userId);

                server.Reply("[{\"Name\":\"Sales\"}]");
                Assert.Equal("Sales", proxy.GetUserGroups(_id)[0].Name);
                server.AssertLast("GET", "/api/" + _id + "/UserGroups/", _userId);
                Assert.Single(await proxy.GetUserGroupsAsync(_id));
                server.AssertLast("GET", "/api/" + _id + "/UserGroups/", _userId);

                // GetAll goes to the proxy's own service address, as the other routes do.
                server.Reply("[{\"Email\":\"info@acme.example\"}]");
                Assert.Single(await proxy.GetAllAsync());
                server.AssertLast("GET", "/api/GetAll/", _userId);
            }
        }

        [Fact]
        public void CompanyAccountProxy_reads_and_applies_the_AD_sync()
        {
            using (var server = new TestServer())
            {
                var proxy = new CompanyAccountProxy("NTLM", server.BaseUri, _userId);

                // The sync reply carries Users, UserGroups and UserGroupMembers lists.
                server.Reply("{\"Users\":[{\"Email\":\"ann@acme.example\"}],\"UserGroups\":[{\"Name\":\"Sales\"}],\"UserGroupMembers\":[]}");
                var sync = proxy.GetADSyncUsersAndGroups(_id);
                server.AssertLast("GET", "/api/ADSync/" + _id + "/", _userId);
                Assert.Equal("Sales", sync.UserGroups[0].Name);

                var snapshot = new ADGroupsAndUsersDS();
                // One group row marked Added; its display name must appear in the XML that is
                // sent.
                snapshot.CTCADGroup.AddCTCADGroupRow(Guid.NewGuid(), (int)ChangeStates.Added, "S-1-5-21-1-2-3-1001", "S-1-5-21-1-2-3", "Sales", "Sales", "");
                var eventLogXml = "<EventLoggingDS><Event><Severity>Error</Severity><Description>No such group</Description></Event></EventLoggingDS>";
                // The event-log XML is itself sent as a JSON string, as the proxy expects the
                // reply.
                server.Reply(JsonConvert.SerializeObject(eventLogXml));

                var eventLog = proxy.ApplyADSyncUpdate(_id, snapshot);

                // The snapshot travels as its DataSet XML in a JSON string; the reply is read back the same way.
                var sent = JsonConvert.DeserializeObject<string>(server.AssertLast("PUT", "/api/ADSync/" + _id + "/", _userId).Body);
                Assert.Contains("<DisplayName>Sales</DisplayName>", sent);
                var row = eventLog.Tables["Event"].Rows[0];
                Assert.Equal("No such group", row["Description"]);
                // Rows read back are Unchanged, so the returned set holds no pending changes.
                Assert.Equal(DataRowState.Unchanged, row.RowState);
            }
        }

        [Fact]
        public async Task UserGroupProxy_finds_groups_by_id_or_name_and_lists_their_users()
        {
            var companyId = Guid.NewGuid();
            using (var server = new TestServer())
            {
                var proxy = new UserGroupProxy("NTLM", server.BaseUri, _userId);

                server.Reply("{\"Name\":\"Sales\"}");
                Assert.Equal("Sales", proxy.GetById(_id).Name);
                server.AssertLast("GET", "/api/" + _id + "/", _userId);
                Assert.Equal("Sales", (await proxy.GetByIdAsync(_id)).Name);
                server.AssertLast("GET", "/api/" + _id + "/", _userId);
                Assert.Equal("Sales", (await proxy.GetByNameAsync("Sales", companyId)).Name);
                // Name lookups carry the company as a companyId query parameter.
                server.AssertLast("GET", "/api/Sales/?companyId=" + companyId, _userId);

                server.Reply("[{\"Email\":\"ann@acme.example\"}]");
                Assert.Equal("ann@acme.example", (await proxy.GetUsersAsync(_id))[0].Email);
                // This proxy's users route is lower-case, unlike the company proxy's Users.
                server.AssertLast("GET", "/api/" + _id + "/users/", _userId);
                Assert.Single(await proxy.GetUsersAsync("Sales", companyId));
                server.AssertLast("GET", "/api/Sales/users/?companyId=" + companyId, _userId);

                server.Reply("[{\"Name\":\"Sales\"},{\"Name\":\"Design\"}]");
                // The filters are posted as JSON: the constructor argument 7 arrives as CompanyId
                // and Name as set.
                Assert.Equal(2, (await proxy.GetAllAsync(new UserGroupFilters(7) { Name = "S" })).Count);
                var body = server.AssertLast("POST", "/api/getall/", _userId).Body;
                Assert.Equal("S", JsonConvert.DeserializeObject<UserGroupFilters>(body).Name);
                Assert.Equal(7, JsonConvert.DeserializeObject<UserGroupFilters>(body).CompanyId);
            }
        }
    }
}
