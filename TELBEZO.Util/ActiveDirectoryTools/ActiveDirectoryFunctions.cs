using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using TELBEZO.Util.LoggingTools;

namespace TELBEZO.Util.ActiveDirectoryTools
{
    /// <summary>
    /// Finds the users and groups of the Active Directory forest by their SID, sAMAccountName, e-mail address or name,
    /// and reads their domains, e-mail addresses and state. A user or group is known by its SID; when it is found by
    /// its sAMAccountName instead (its old SID is no longer in the forest: it was made again), the new SID is
    /// reported. A call that names no forest searches the forest of the domain that the functions were made for, or
    /// of the current user's domain.
    /// </summary>
    public class ActiveDirectoryFunctions
    {
        private readonly string domainName;
        private readonly EventLoggingDSFunctions logger;
        private bool domainNotFoundLogged;

        /// <param name="domainName">The DNS or NetBIOS name of a domain; empty: the current user's domain.</param>
        public ActiveDirectoryFunctions(string domainName)
        {
            this.domainName = domainName;
        }

        public ActiveDirectoryFunctions(ActiveDirectoryFunctionsSettings settings)
        {
            if (settings != null)
            {
                domainName = settings.DomainName;
                logger = settings.Logger;
            }
        }

        /// <param name="logger">Where failed lookups are logged.</param>
        public ActiveDirectoryFunctions(EventLoggingDSFunctions logger)
        {
            this.logger = logger;
        }

        #region Domains and domain controllers

        /// <summary>
        /// True when a domain controller of any domain of the forest can be found. When the forest itself cannot be
        /// reached, the error is returned in exceptionFound; when it can but no domain has a controller, exceptionFound
        /// stays null.
        /// </summary>
        public bool IsAnyDomainControllerAlive(ref Exception exceptionFound, Forest forest = null)
        {
            try
            {
                foreach (Domain domain in GetForest(forest).Domains)
                {
                    try
                    {
                        domain.FindDomainController();
                        return true;
                    }
                    catch (ActiveDirectoryObjectNotFoundException ex)
                    {
                        Log(SeverityLevel.Warning, "No domain controller of the domain " + domain.Name + " was found.", ex.Message);
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                exceptionFound = ex;
                Log(SeverityLevel.Error, "The Active Directory forest could not be reached.", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The domain of the forest whose SID this is; the SID may also be that of a user or group of the domain.
        /// Null when the SID is empty, not a SID, or of no domain of the forest.
        /// </summary>
        public Domain GetDomainBySID(string domainSid, Forest forest = null)
        {
            if (string.IsNullOrWhiteSpace(domainSid))
            {
                return null;
            }

            SecurityIdentifier sid;
            try
            {
                sid = new SecurityIdentifier(domainSid.Trim());
            }
            catch (ArgumentException)
            {
                return null;
            }

            SecurityIdentifier wanted = sid.AccountDomainSid ?? sid;
            foreach (Domain domain in GetForest(forest).Domains)
            {
                if (GetDomainSystemID(domain) == wanted)
                {
                    return domain;
                }
            }

            return null;
        }

        /// <summary>
        /// The domain of the forest that a user or group belongs to (by its SID), or null.
        /// </summary>
        public Domain GetDomainForPrincipal(Principal principal, Forest forest = null)
        {
            if (principal == null)
            {
                throw new ArgumentNullException("principal");
            }

            return principal.Sid == null ? null : GetDomainBySID(principal.Sid.Value, forest);
        }

        /// <summary>
        /// The SID of a domain (the objectSid of its domain object).
        /// </summary>
        public SecurityIdentifier GetDomainSystemID(Domain domain)
        {
            if (domain == null)
            {
                throw new ArgumentNullException("domain");
            }

            using (DirectoryEntry entry = domain.GetDirectoryEntry())
            {
                byte[] sid = entry.Properties["objectSid"].Value as byte[];
                return sid == null ? null : new SecurityIdentifier(sid, 0);
            }
        }

        #endregion

        #region Users

        /// <summary>
        /// Finds a user of the domain by its SID, else by its sAMAccountName when the SID is empty or no longer in the
        /// forest; newADSystemIDFound is then the SID it was found under when that differs (else empty).
        /// </summary>
        public UserPrincipal FindUserInDomain(Domain domain, string samAccountName, string sid, ref string newADSystemIDFound, ref DirectoryEntry foundUserDirectoryEntry)
        {
            newADSystemIDFound = string.Empty;
            foundUserDirectoryEntry = null;
            UserPrincipal user = (UserPrincipal)FindPrincipalInDomain(domain, samAccountName, sid, false, ref newADSystemIDFound);
            if (user != null)
            {
                foundUserDirectoryEntry = GetDirectoryEntryForPrincipal(user);
            }

            return user;
        }

        /// <summary>
        /// Finds a user in the forest as FindUserInDomain does, in the domain of its SID first and then in the others.
        /// </summary>
        public UserPrincipal FindUserInForest(string samAccountName, string sid, ref string newADSystemIDFound, ref DirectoryEntry foundUserDirectoryEntry, ref Domain foundInDomain, Forest forest = null)
        {
            newADSystemIDFound = string.Empty;
            foundUserDirectoryEntry = null;
            foundInDomain = null;
            foreach (Domain domain in DomainsStartingWithSid(sid, forest))
            {
                UserPrincipal user = FindUserInDomain(domain, samAccountName, sid, ref newADSystemIDFound, ref foundUserDirectoryEntry);
                if (user != null)
                {
                    foundInDomain = domain;
                    return user;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the user of the domain whose e-mail address (mail) or one of whose SMTP proxy addresses is this one.
        /// </summary>
        public UserPrincipal FindUserInDomainByEmailAddress(Domain domain, string emailAddress, ref DirectoryEntry foundUserDirectoryEntry)
        {
            foundUserDirectoryEntry = null;
            if (domain == null)
            {
                throw new ArgumentNullException("domain");
            }

            if (string.IsNullOrWhiteSpace(emailAddress))
            {
                return null;
            }

            string address = EscapeLdapFilterValue(emailAddress.Trim());
            UserPrincipal user = (UserPrincipal)FindPrincipalBySearch(domain, "(&(objectClass=user)(|(mail=" + address + ")(proxyAddresses=smtp:" + address + ")))", false);
            if (user != null)
            {
                foundUserDirectoryEntry = GetDirectoryEntryForPrincipal(user);
            }

            return user;
        }

        /// <summary>
        /// Finds a user in the forest by e-mail address as FindUserInDomainByEmailAddress does, domain by domain.
        /// </summary>
        public UserPrincipal FindUserInForestByEmailAddress(string emailAddress, ref DirectoryEntry foundUserDirectoryEntry, ref Domain foundInDomain, Forest forest = null)
        {
            foundUserDirectoryEntry = null;
            foundInDomain = null;
            foreach (Domain domain in GetForest(forest).Domains)
            {
                UserPrincipal user = FindUserInDomainByEmailAddress(domain, emailAddress, ref foundUserDirectoryEntry);
                if (user != null)
                {
                    foundInDomain = domain;
                    return user;
                }
            }

            return null;
        }

        /// <summary>
        /// True when the user's account is disabled in the directory.
        /// </summary>
        public bool IsUserDisabled(UserPrincipal user)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            return user.Enabled == false;
        }

        /// <summary>
        /// The user's e-mail address: its mail attribute, else (when searchProxyAddresses is set) its primary SMTP
        /// proxy address ("SMTP:"), else its one other SMTP proxy address. Of several, the administrator chooses when
        /// promptToSelectFromMultiple is set, else the first is taken. Null when the user has none. The user's
        /// directory entry is read when userDirectoryEntry is null, and returned in it.
        /// </summary>
        public string GetPrimaryEmailAddress(UserPrincipal user, ref DirectoryEntry userDirectoryEntry, bool promptToSelectFromMultiple, bool searchProxyAddresses)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            if (!string.IsNullOrWhiteSpace(user.EmailAddress))
            {
                return user.EmailAddress.Trim();
            }

            if (!searchProxyAddresses)
            {
                return null;
            }

            if (userDirectoryEntry == null)
            {
                userDirectoryEntry = GetDirectoryEntryForPrincipal(user);
            }

            List<string> proxyAddresses = GetSmtpProxyAddresses(userDirectoryEntry);
            string primary = proxyAddresses.FirstOrDefault(p => p.StartsWith("SMTP:", StringComparison.Ordinal));
            if (primary != null)
            {
                return primary.Substring(5);
            }

            List<string> addresses = proxyAddresses.Select(p => p.Substring(5)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            if (addresses.Count == 0)
            {
                return null;
            }

            if (addresses.Count == 1 || !promptToSelectFromMultiple)
            {
                return addresses[0];
            }

            return SelectEmailAddress(user, addresses);
        }

        /// <summary>
        /// The user's e-mail addresses: its mail attribute and, when includeProxyAddresses is set, its SMTP proxy
        /// addresses; removeDuplicates leaves each address once (case aside).
        /// </summary>
        public List<string> GetAllEmailAddresses(UserPrincipal user, bool includeProxyAddresses, bool removeDuplicates)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            List<string> addresses = new List<string>();
            if (!string.IsNullOrWhiteSpace(user.EmailAddress))
            {
                addresses.Add(user.EmailAddress.Trim());
            }

            if (includeProxyAddresses)
            {
                addresses.AddRange(GetSmtpProxyAddresses(GetDirectoryEntryForPrincipal(user)).Select(p => p.Substring(5)));
            }

            return removeDuplicates ? addresses.Distinct(StringComparer.OrdinalIgnoreCase).ToList() : addresses;
        }

        /// <summary>
        /// True when the address is the user's mail or one of its SMTP proxy addresses (case aside).
        /// </summary>
        public bool PrincipalHasThisEmailAddress(UserPrincipal user, string emailAddress)
        {
            if (string.IsNullOrWhiteSpace(emailAddress))
            {
                return false;
            }

            return GetAllEmailAddresses(user, true, true).Contains(emailAddress.Trim(), StringComparer.OrdinalIgnoreCase);
        }

        #endregion

        #region Groups

        /// <summary>
        /// Finds a group of the domain as FindUserInDomain finds a user.
        /// </summary>
        public GroupPrincipal FindGroupInDomain(Domain domain, string samAccountName, string sid, ref string newADSystemIDFound, ref DirectoryEntry foundGroupDirectoryEntry)
        {
            newADSystemIDFound = string.Empty;
            foundGroupDirectoryEntry = null;
            GroupPrincipal group = (GroupPrincipal)FindPrincipalInDomain(domain, samAccountName, sid, true, ref newADSystemIDFound);
            if (group != null)
            {
                foundGroupDirectoryEntry = GetDirectoryEntryForPrincipal(group);
            }

            return group;
        }

        /// <summary>
        /// Finds a group in the forest as FindUserInForest finds a user, with its distinguished name.
        /// </summary>
        public GroupPrincipal FindGroupInForest(string samAccountName, string sid, out string distinguishedName, out Domain foundInDomain, out DirectoryEntry foundGroupDirectoryEntry, Forest forest = null)
        {
            distinguishedName = null;
            foundInDomain = null;
            foundGroupDirectoryEntry = null;
            string newADSystemIDFound = string.Empty;
            foreach (Domain domain in DomainsStartingWithSid(sid, forest))
            {
                GroupPrincipal group = FindGroupInDomain(domain, samAccountName, sid, ref newADSystemIDFound, ref foundGroupDirectoryEntry);
                if (group != null)
                {
                    distinguishedName = group.DistinguishedName;
                    foundInDomain = domain;
                    return group;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the group of the domain whose display name, or else name, is this one.
        /// </summary>
        public GroupPrincipal FindGroupInDomainByDisplayName(Domain domain, string displayName, ref DirectoryEntry foundGroupDirectoryEntry)
        {
            foundGroupDirectoryEntry = null;
            if (domain == null)
            {
                throw new ArgumentNullException("domain");
            }

            if (string.IsNullOrWhiteSpace(displayName))
            {
                return null;
            }

            string name = EscapeLdapFilterValue(displayName.Trim());
            GroupPrincipal group = (GroupPrincipal)FindPrincipalBySearch(domain, "(&(objectClass=group)(displayName=" + name + "))", true)
                ?? (GroupPrincipal)FindPrincipalBySearch(domain, "(&(objectClass=group)(name=" + name + "))", true);
            if (group != null)
            {
                foundGroupDirectoryEntry = GetDirectoryEntryForPrincipal(group);
            }

            return group;
        }

        /// <summary>
        /// The group that a directory entry is, or null when it is not a group of the forest. The entry's domain is
        /// returned in domain, which is kept when the caller passes the right one already.
        /// </summary>
        public GroupPrincipal GetGroupPrincipalForDirectoryEntry(DirectoryEntry directoryEntry, ref Domain domain, Forest forest = null)
        {
            if (directoryEntry == null)
            {
                return null;
            }

            byte[] sidBytes = directoryEntry.Properties["objectSid"].Value as byte[];
            if (sidBytes == null)
            {
                return null;
            }

            SecurityIdentifier sid = new SecurityIdentifier(sidBytes, 0);
            if (domain == null || GetDomainSystemID(domain) != sid.AccountDomainSid)
            {
                domain = GetDomainBySID(sid.Value, forest);
            }

            if (domain == null)
            {
                return null;
            }

            return GroupPrincipal.FindByIdentity(new PrincipalContext(ContextType.Domain, domain.Name), IdentityType.Sid, sid.Value);
        }

        /// <summary>
        /// The groups of the domain whose name matches the text ("*" a wildcard; empty: every group), or the group
        /// whose distinguished name, SID or objectGUID it is.
        /// </summary>
        public List<GroupPrincipal> SearchForGroups(Domain domain, string searchText, SearchBy searchBy)
        {
            if (domain == null)
            {
                throw new ArgumentNullException("domain");
            }

            string text = (searchText ?? string.Empty).Trim();
            List<GroupPrincipal> groups = new List<GroupPrincipal>();
            PrincipalContext context = new PrincipalContext(ContextType.Domain, domain.Name);
            if (searchBy == SearchBy.Name)
            {
                GroupPrincipal example = new GroupPrincipal(context) { Name = text.Length == 0 ? "*" : text };
                using (PrincipalSearcher searcher = new PrincipalSearcher(example))
                {
                    groups.AddRange(searcher.FindAll().Cast<GroupPrincipal>());
                }
            }
            else if (text.Length > 0)
            {
                IdentityType identityType = searchBy == SearchBy.DistinguishedName ? IdentityType.DistinguishedName
                    : searchBy == SearchBy.SID ? IdentityType.Sid : IdentityType.Guid;
                GroupPrincipal group = GroupPrincipal.FindByIdentity(context, identityType, text);
                if (group != null)
                {
                    groups.Add(group);
                }
            }

            return groups;
        }

        #endregion

        /// <summary>
        /// The directory entry of a user or group.
        /// </summary>
        public DirectoryEntry GetDirectoryEntryForPrincipal(Principal principal)
        {
            if (principal == null)
            {
                throw new ArgumentNullException("principal");
            }

            return (DirectoryEntry)principal.GetUnderlyingObject();
        }

        #region Helpers

        private Forest GetForest(Forest forest)
        {
            if (forest != null)
            {
                return forest;
            }

            if (!string.IsNullOrWhiteSpace(domainName))
            {
                try
                {
                    return Domain.GetDomain(new DirectoryContext(DirectoryContextType.Domain, domainName)).Forest;
                }
                catch (ActiveDirectoryObjectNotFoundException ex)
                {
                    if (!domainNotFoundLogged)
                    {
                        domainNotFoundLogged = true;
                        Log(SeverityLevel.Warning, "The domain " + domainName + " was not found; the forest of the current domain is searched.", ex.Message);
                    }
                }
            }

            return Forest.GetCurrentForest();
        }

        /// <summary>The forest's domains, the one that the SID belongs to first.</summary>
        private List<Domain> DomainsStartingWithSid(string sid, Forest forest)
        {
            forest = GetForest(forest);
            List<Domain> domains = forest.Domains.Cast<Domain>().ToList();
            Domain sidDomain = GetDomainBySID(sid, forest);
            if (sidDomain != null)
            {
                domains.Remove(sidDomain);
                domains.Insert(0, sidDomain);
            }

            return domains;
        }

        private Principal FindPrincipalInDomain(Domain domain, string samAccountName, string sid, bool group, ref string newADSystemIDFound)
        {
            if (domain == null)
            {
                throw new ArgumentNullException("domain");
            }

            SecurityIdentifier wanted = null;
            try
            {
                wanted = string.IsNullOrWhiteSpace(sid) ? null : new SecurityIdentifier(sid.Trim());
            }
            catch (ArgumentException)
            {
            }

            // The context is not disposed: the principals found go on using it.
            PrincipalContext context = new PrincipalContext(ContextType.Domain, domain.Name);
            if (wanted != null)
            {
                Principal found = FindByIdentity(context, IdentityType.Sid, wanted.Value, group);
                if (found != null)
                {
                    return found;
                }

                // The SID still names an account of the forest: an account of another domain with this
                // sAMAccountName is a different one.
                if (SidIsInForest(wanted, domain.Forest, group))
                {
                    return null;
                }
            }

            if (string.IsNullOrWhiteSpace(samAccountName))
            {
                return null;
            }

            Principal byName = FindByIdentity(context, IdentityType.SamAccountName, samAccountName.Trim(), group);
            if (byName != null && byName.Sid != wanted)
            {
                newADSystemIDFound = byName.Sid.ToString();
            }

            return byName;
        }

        private bool SidIsInForest(SecurityIdentifier sid, Forest forest, bool group)
        {
            Domain domain = GetDomainBySID(sid.Value, forest);
            if (domain == null)
            {
                return false;
            }

            using (PrincipalContext context = new PrincipalContext(ContextType.Domain, domain.Name))
            {
                return FindByIdentity(context, IdentityType.Sid, sid.Value, group) != null;
            }
        }

        private static Principal FindByIdentity(PrincipalContext context, IdentityType identityType, string value, bool group)
        {
            if (group)
            {
                return GroupPrincipal.FindByIdentity(context, identityType, value);
            }

            return UserPrincipal.FindByIdentity(context, identityType, value);
        }

        /// <summary>The first user or group that an LDAP filter finds in the domain.</summary>
        private static Principal FindPrincipalBySearch(Domain domain, string filter, bool group)
        {
            using (DirectoryEntry root = domain.GetDirectoryEntry())
            using (DirectorySearcher searcher = new DirectorySearcher(root, filter))
            {
                searcher.PropertiesToLoad.Add("objectSid");
                SearchResult result = searcher.FindOne();
                if (result == null)
                {
                    return null;
                }

                SecurityIdentifier sid = new SecurityIdentifier((byte[])result.Properties["objectSid"][0], 0);
                return FindByIdentity(new PrincipalContext(ContextType.Domain, domain.Name), IdentityType.Sid, sid.Value, group);
            }
        }

        /// <summary>The proxyAddresses of an entry that are SMTP addresses ("SMTP:" the primary one, "smtp:" the others).</summary>
        private static List<string> GetSmtpProxyAddresses(DirectoryEntry entry)
        {
            List<string> addresses = new List<string>();
            foreach (object value in entry.Properties["proxyAddresses"])
            {
                string address = value as string;
                if (address != null && address.StartsWith("smtp:", StringComparison.OrdinalIgnoreCase) && address.Length > 5)
                {
                    addresses.Add(address.Trim());
                }
            }

            return addresses;
        }

        /// <summary>Asks the administrator which of the user's addresses is the one to use; null when cancelled.</summary>
        private static string SelectEmailAddress(UserPrincipal user, List<string> addresses)
        {
            using (Form form = new Form())
            using (ListBox list = new ListBox())
            using (Button ok = new Button())
            using (Button cancel = new Button())
            {
                form.Text = "Select the e-mail address of " + (user.DisplayName ?? user.SamAccountName);
                form.StartPosition = FormStartPosition.CenterScreen;
                form.ClientSize = new System.Drawing.Size(420, 220);
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                list.SetBounds(12, 12, 396, 160);
                list.Items.AddRange(addresses.Cast<object>().ToArray());
                list.SelectedIndex = 0;
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                ok.SetBounds(252, 184, 75, 25);
                cancel.Text = "Cancel";
                cancel.DialogResult = DialogResult.Cancel;
                cancel.SetBounds(333, 184, 75, 25);
                form.Controls.AddRange(new Control[] { list, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog() == DialogResult.OK ? (string)list.SelectedItem : null;
            }
        }

        private static string EscapeLdapFilterValue(string value)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': escaped.Append(@"\5c"); break;
                    case '*': escaped.Append(@"\2a"); break;
                    case '(': escaped.Append(@"\28"); break;
                    case ')': escaped.Append(@"\29"); break;
                    case '\0': escaped.Append(@"\00"); break;
                    default: escaped.Append(c); break;
                }
            }

            return escaped.ToString();
        }

        private void Log(SeverityLevel severity, string description, string details)
        {
            if (logger != null)
            {
                logger.AddEvent(severity, description, details);
            }
        }

        #endregion
    }
}
