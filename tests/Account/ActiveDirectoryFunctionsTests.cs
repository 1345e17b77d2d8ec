/*
 * Exercises ActiveDirectoryFunctions against a two-domain forest described in XML: corp.example
 * holds an OU with two users and two nested groups, and emea.corp.example holds two users, one
 * with the same account name as a corp user. Each instance writes its own temp file and points
 * TELBEZO_AD_DIRECTORY at it in the constructor; Dispose restores the variable and deletes the
 * file. The tests cover user lookup by SID with a fallback to account name, e-mail lookups,
 * recursive group membership, group searches by several keys and browsing entries from rootDSE.
 */
using System;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;
using System.IO;
using System.Linq;
using TELBEZO.Util.ActiveDirectoryTools;
using TELBEZO.Util.LoggingTools;
using Xunit;

namespace Program.Tests.Account
{
    /// <summary>
    /// ActiveDirectoryFunctions over the Active Directory stand-in, on a directory file that each test writes
    /// (the stand-in reads the file that TELBEZO_AD_DIRECTORY names).
    /// </summary>
    [Collection("Process environment")]
    public class ActiveDirectoryFunctionsTests : IDisposable
    {
        /// <summary>
        /// A domain's SID; an object's SID is this plus "-" and its rid attribute, so CorpSid +
        /// "-1102" is the first corp user.
        /// </summary>
        private const string CorpSid = "S-1-5-21-100-200-300";
        private const string EmeaSid = "S-1-5-21-400-500-600";
        /// <summary>
        /// The groups form a cycle: Sales Team holds Managers by DN and Managers holds Sales Team
        /// as CORP\SalesTeam, and both hold the same corp user, so the recursive test shows each
        /// user listed once and the walk ending.
        /// </summary>
        private const string Directory = @"<forest currentDomain='corp.example'>
  <domain dns='corp.example' netbios='CORP' sid='S-1-5-21-100-200-300'>
    <domainController name='dc1.corp.example' />
    <organizationalUnit name='Sales'>
      <group name='Sales Team' rid='1100' sAMAccountName='SalesTeam' description='Everyone in sales'>
        <member>CORP\alee</member>
        <member>CN=Managers,OU=Sales,DC=corp,DC=example</member>
      </group>
      <group name='Managers' rid='1101' security='false'>
        <member>EMEA\dnovak</member>
        <member>CORP\alee</member>
        <member>CORP\SalesTeam</member>
      </group>
      <user name='Ann Lee' rid='1102' sAMAccountName='alee' givenName='Ann' sn='Lee' mail='ann.lee@corp.example' mobile='555 0101'>
        <proxyAddresses>SMTP:ann.lee@corp.example</proxyAddresses>
        <proxyAddresses>smtp:ann@corp.example</proxyAddresses>
      </user>
      <user name='Carla Moss' rid='1103' sAMAccountName='cmoss' disabled='false'>
        <proxyAddresses>smtp:carla@corp.example</proxyAddresses>
        <proxyAddresses>smtp:cmoss@corp.example</proxyAddresses>
      </user>
    </organizationalUnit>
  </domain>
  <domain dns='emea.corp.example' netbios='EMEA' sid='S-1-5-21-400-500-600'>
    <domainController name='dc1.emea.corp.example' />
    <container name='Users'>
      <user name='Dana Novak' rid='2100' sAMAccountName='dnovak' mail='dana@emea.corp.example' />
      <user name='Alex Lee' rid='2101' sAMAccountName='alee' mail='alex@emea.corp.example' />
    </container>
  </domain>
</forest>";

        /// <summary>
        /// A new GUID file name per instance keeps each test's directory file its own.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "ad-" + Guid.NewGuid().ToString("N") + ".xml");
        private readonly string previous = Environment.GetEnvironmentVariable("TELBEZO_AD_DIRECTORY");

        public ActiveDirectoryFunctionsTests()
        {
            File.WriteAllText(file, Directory);
            Environment.SetEnvironmentVariable("TELBEZO_AD_DIRECTORY", file);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TELBEZO_AD_DIRECTORY", previous);
            File.Delete(file);
        }

        private static Domain GetDomain(string name)
        {
            return Domain.GetDomain(new DirectoryContext(DirectoryContextType.Domain, name));
        }

        [Fact]
        public void Users_are_found_by_SID_and_by_account_name_only_when_the_SID_has_gone()
        {
            var functions = new ActiveDirectoryFunctions(new ActiveDirectoryFunctionsSettings { DomainName = "CORP" });
            string newSid = null;
            DirectoryEntry entry = null;
            // Found directly by the given SID, so newSid comes back empty and entry holds the
            // user's DirectoryEntry with attributes such as mobile.
            UserPrincipal ann = functions.FindUserInDomain(GetDomain("corp.example"), "alee", CorpSid + "-1102", ref newSid, ref entry);
            Assert.Equal("Ann Lee", ann.Name);
            Assert.Equal(string.Empty, newSid);
            Assert.Equal("555 0101", entry.Properties["mobile"][0]);

            // The account was made again: its old SID is gone, so it is found by name under its new SID.
            ann = functions.FindUserInDomain(GetDomain("corp.example"), "alee", CorpSid + "-9999", ref newSid, ref entry);
            // newSid reports the SID of the object found by name, rid 1102, so the caller can
            // replace the stale one.
            Assert.Equal(CorpSid + "-1102", newSid);

            // EMEA\alee's SID is still in the forest: CORP\alee is another account.
            Assert.Null(functions.FindUserInDomain(GetDomain("corp.example"), "alee", EmeaSid + "-2101", ref newSid, ref entry));
            Domain found = null;
            // Searching the whole forest by that SID finds the EMEA account and returns its domain
            // through found.
            UserPrincipal alex = functions.FindUserInForest("alee", EmeaSid + "-2101", ref newSid, ref entry, ref found, null);
            Assert.Equal("Alex Lee", alex.Name);
            Assert.Equal("emea.corp.example", found.Name);
            // The domain SID of the principal's domain is the user SID without its last rid part.
            Assert.Equal(EmeaSid, functions.GetDomainSystemID(functions.GetDomainForPrincipal(alex)).Value);
            // Assert.Same shows the lookup by domain SID returns the very Domain object the forest
            // search returned.
            Assert.Same(found, functions.GetDomainBySID(EmeaSid));
        }

        [Fact]
        public void E_mail_addresses_come_from_mail_and_the_SMTP_proxy_addresses()
        {
            var functions = new ActiveDirectoryFunctions(string.Empty);
            DirectoryEntry entry = null;
            Domain found = null;
            // Matching ignores case: the upper-case query finds the user whose mail is lower case.
            UserPrincipal ann = functions.FindUserInForestByEmailAddress("ANN@corp.example", ref entry, ref found, null);
            Assert.Equal("alee", ann.SamAccountName);
            // For this user the result is the two proxy addresses without their prefixes, the
            // upper-case SMTP primary first.
            Assert.Equal(new[] { "ann.lee@corp.example", "ann@corp.example" }, functions.GetAllEmailAddresses(ann, true, true));
            // The check also ignores case, and another domain user's address does not match.
            Assert.True(functions.PrincipalHasThisEmailAddress(ann, "Ann@Corp.Example"));
            Assert.False(functions.PrincipalHasThisEmailAddress(ann, "dana@emea.corp.example"));
            // found is overwritten with the domain where this match was made.
            Assert.Equal("dnovak", functions.FindUserInForestByEmailAddress("dana@emea.corp.example", ref entry, ref found, null).SamAccountName);
            Assert.Equal("emea.corp.example", found.Name);

            // No mail and no primary proxy address: the first SMTP proxy address, when no one is asked.
            UserPrincipal carla = functions.FindUserInDomainByEmailAddress(GetDomain("CORP"), "cmoss@corp.example", ref entry);
            DirectoryEntry carlaEntry = null;
            // This user has no mail and no upper-case SMTP proxy, so with the last argument true
            // the first smtp proxy is returned; the call fills carlaEntry.
            Assert.Equal("carla@corp.example", functions.GetPrimaryEmailAddress(carla, ref carlaEntry, false, true));
            Assert.NotNull(carlaEntry);
            // With the last argument false there is no fallback and the result is null.
            Assert.Null(functions.GetPrimaryEmailAddress(carla, ref carlaEntry, false, false));
        }

        [Fact]
        public void Recursive_members_are_the_users_of_the_nested_groups_once_each()
        {
            // The null is cast so the constructor taking an event-logging set is the one chosen.
            var functions = new ActiveDirectoryFunctions((EventLoggingDSFunctions)null);
            string dn;
            Domain found;
            DirectoryEntry entry;
            // The group is found by account name and SID; the DN is built from its OU and the
            // domain's DC parts.
            GroupPrincipal team = functions.FindGroupInForest("SalesTeam", CorpSid + "-1100", out dn, out found, out entry, null);
            Assert.Equal("CN=Sales Team,OU=Sales,DC=corp,DC=example", dn);
            // Direct members are the user and the nested group, in XML order.
            Assert.Equal(new[] { "alee", "Managers" }, team.GetMembers(false).Select(p => p.SamAccountName));
            var members = team.GetMembers(true).ToList();
            // The recursive walk enters Managers and its cycle back, keeps only users, lists the
            // shared corp user once and names the EMEA user by its own domain.
            Assert.Equal(new[] { "corp.example\\alee", "emea.corp.example\\dnovak" }, members.Select(p => p.Context.Name + "\\" + p.SamAccountName));
            Assert.All(members, m => Assert.IsType<UserPrincipal>(m));

            string newSid = null;
            GroupPrincipal managers = functions.FindGroupInDomainByDisplayName(GetDomain("corp.example"), "managers", ref entry);
            // security='false' in the XML makes this a distribution group.
            Assert.False(managers.IsSecurityGroup);
            // Null, because the SID belongs to the corp group that still exists, so there is no
            // fallback to the name in EMEA.
            Assert.Null(functions.FindGroupInDomain(GetDomain("emea.corp.example"), "Managers", CorpSid + "-1101", ref newSid, ref entry));
        }

        [Fact]
        public void Groups_are_searched_by_name_with_wildcards_DN_SID_and_GUID()
        {
            var functions = new ActiveDirectoryFunctions("corp.example");
            Domain corp = GetDomain("corp.example");
            // An empty name lists every group in XML order; * is a wildcard and matching ignores
            // case.
            Assert.Equal(new[] { "Sales Team", "Managers" }, functions.SearchForGroups(corp, "", SearchBy.Name).Select(g => g.Name));
            Assert.Equal(new[] { "Sales Team" }, functions.SearchForGroups(corp, "*TEAM", SearchBy.Name).Select(g => g.Name));
            // EMEA holds no groups, so even * matches nothing.
            Assert.Empty(functions.SearchForGroups(GetDomain("EMEA"), "*", SearchBy.Name));
            // The same group is found by DN, by SID and by the text of its GUID, and the results
            // compare equal.
            GroupPrincipal managers = functions.SearchForGroups(corp, "CN=Managers,OU=Sales,DC=corp,DC=example", SearchBy.DistinguishedName).Single();
            Assert.Equal(managers, functions.SearchForGroups(corp, CorpSid + "-1101", SearchBy.SID).Single());
            Assert.Equal(managers, functions.SearchForGroups(corp, managers.Guid.ToString(), SearchBy.ObjectGUID).Single());

            // A raw DirectorySearcher on the domain entry checks an LDAP filter on
            // distinguishedName, loading only samAccountName.
            var searcher = new DirectorySearcher(corp.GetDirectoryEntry())
            {
                Filter = "(&(objectClass=group)(distinguishedName=CN=Sales Team,OU=Sales,DC=corp,DC=example))"
            };
            searcher.PropertiesToLoad.Add("samAccountName");
            Assert.Equal("SalesTeam", searcher.FindOne().Properties["samAccountName"][0]);
        }

        [Fact]
        public void The_tree_is_browsed_from_rootDSE_and_group_entries_give_their_principals()
        {
            var functions = new ActiveDirectoryFunctions(string.Empty);
            var rootDse = new DirectoryEntry("LDAP://rootDSE");
            // defaultNamingContext follows the forest's currentDomain attribute.
            Assert.Equal("DC=corp,DC=example", rootDse.Properties["defaultNamingContext"].Value);
            var domainEntry = new DirectoryEntry("LDAP://" + rootDse.Properties["defaultNamingContext"].Value);
            Assert.True(DirectoryEntry.Exists(domainEntry.Path));
            // The domain entry's only child is the Sales OU; its children come back in XML order.
            DirectoryEntry sales = domainEntry.Children.Cast<DirectoryEntry>().Single();
            Assert.Equal("organizationalUnit", sales.SchemaClassName);
            Assert.Equal(new[] { "group Sales Team", "group Managers", "user Ann Lee", "user Carla Moss" },
                sales.Children.Cast<DirectoryEntry>().Select(e => e.SchemaClassName + " " + e.Properties["name"].Value));
            Domain domain = null;
            GroupPrincipal team = functions.GetGroupPrincipalForDirectoryEntry(sales.Children.Cast<DirectoryEntry>().First(), ref domain, null);
            Assert.Equal(CorpSid + "-1100", team.Sid.Value);
            Assert.Equal("corp.example", domain.Name);
            // A DN absent from the file does not exist.
            Assert.False(DirectoryEntry.Exists("LDAP://OU=Gone,DC=corp,DC=example"));
        }
    }
}
