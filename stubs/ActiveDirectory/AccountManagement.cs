// Stand-in for System.DirectoryServices, .ActiveDirectory and .AccountManagement, written for this project: not
// Microsoft's code. This file holds System.DirectoryServices.AccountManagement: users and groups of the directory
// of DirectoryStore, found by identity or by example, and groups' members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.DirectoryServices.StandIn;

namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType
    {
        Machine = 0,
        Domain = 1,
        ApplicationDirectory = 2,
    }

    public enum IdentityType
    {
        SamAccountName = 0,
        Name = 1,
        UserPrincipalName = 2,
        DistinguishedName = 3,
        Sid = 4,
        Guid = 5,
    }

    public class PrincipalException : SystemException
    {
        public PrincipalException(string message)
            : base(message)
        {
        }
    }

    public class PrincipalServerDownException : PrincipalException
    {
        public PrincipalServerDownException(string message)
            : base(message)
        {
        }
    }

    public class PrincipalOperationException : PrincipalException
    {
        public PrincipalOperationException(string message)
            : base(message)
        {
        }
    }

    public class MultipleMatchesException : PrincipalException
    {
        public MultipleMatchesException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// A domain of the directory (by DNS or NetBIOS name or a domain controller's name; the current domain when no
    /// name is given), and optionally a container in it (its DN) that searches stay under. The stand-in holds domains
    /// only, not a machine's accounts.
    /// </summary>
    public class PrincipalContext : IDisposable
    {
        internal readonly DirectoryStore Store;
        internal readonly DomainData Domain;

        public PrincipalContext(ContextType contextType)
            : this(contextType, null, null)
        {
        }

        public PrincipalContext(ContextType contextType, string name)
            : this(contextType, name, null)
        {
        }

        public PrincipalContext(ContextType contextType, string name, string container)
        {
            // This stub accepts only Domain and throws NotSupportedException for Machine and
            // ApplicationDirectory, unlike the library, which supports both.
            if (contextType != ContextType.Domain)
            {
                throw new NotSupportedException("The stand-in directory holds domains only.");
            }

            Store = DirectoryStore.Current;
            Domain = Store == null ? null : Store.FindDomain(name);
            if (Domain == null)
            {
                throw new PrincipalServerDownException("The server could not be contacted.");
            }

            ContextType = contextType;
            Name = name;
            Container = container;
        }

        internal PrincipalContext(DirectoryStore store, DomainData domain)
        {
            Store = store;
            Domain = domain;
            ContextType = ContextType.Domain;
            Name = domain.DnsName;
        }

        public ContextType ContextType { get; private set; }

        public string Name { get; private set; }

        public string Container { get; private set; }

        internal DirectoryObject Root
        {
            get
            {
                DirectoryObject root = Container == null ? Domain.Root : Store.FindByDn(Container);
                if (root == null || root.Domain != Domain)
                {
                    throw new PrincipalOperationException("The container " + Container + " is not in the domain " + Domain.DnsName + ".");
                }

                return root;
            }
        }

        internal IEnumerable<DirectoryObject> ObjectsOfClass(string className)
        {
            DirectoryObject root = Root;
            return Store.AllObjects.Where(o => o.ClassName == className && IsUnder(o, root));
        }

        private static bool IsUnder(DirectoryObject obj, DirectoryObject root)
        {
            for (DirectoryObject at = obj; at != null; at = at.Parent)
            {
                if (at == root)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Does nothing in this stub, while the library's Dispose releases the context's
        /// connections.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A user or group of the directory, or (made with a context and no object) an example to search by: the
    /// properties set on it are what PrincipalSearcher matches, "*" a wildcard.
    /// </summary>
    public abstract class Principal : IDisposable
    {
        private readonly Dictionary<string, string> queryValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal Principal(PrincipalContext context, DirectoryObject obj)
        {
            if (context == null)
            {
                throw new ArgumentException("A context is needed.", "context");
            }

            Context = context;
            Object = obj;
        }

        internal DirectoryObject Object { get; private set; }

        internal abstract string ObjectClass { get; }

        public PrincipalContext Context { get; private set; }

        public SecurityIdentifier Sid
        {
            get { return Object == null ? null : Object.Sid; }
        }

        public Guid? Guid
        {
            get { return Object == null ? (Guid?)null : Object.Guid; }
        }

        public string DistinguishedName
        {
            get { return Object == null ? null : Object.Dn; }
        }

        public string SamAccountName
        {
            get { return Get("sAMAccountName"); }
            set { Set("sAMAccountName", value); }
        }

        public string Name
        {
            get { return Get("name"); }
            set { Set("name", value); }
        }

        public string DisplayName
        {
            get { return Get("displayName"); }
            set { Set("displayName", value); }
        }

        public string Description
        {
            get { return Get("description"); }
            set { Set("description", value); }
        }

        public string UserPrincipalName
        {
            get { return Get("userPrincipalName"); }
            set { Set("userPrincipalName", value); }
        }

        /// <summary>The object's DirectoryEntry, bound to LDAP://&lt;its domain&gt;/&lt;its DN&gt;.</summary>
        public object GetUnderlyingObject()
        {
            if (Object == null)
            {
                throw new InvalidOperationException("This principal has not been saved to the directory.");
            }

            return new DirectoryEntry(Object, Object.Domain.DnsName);
        }

        /// <summary>Two principals are equal when they are the same directory object.</summary>
        public override bool Equals(object obj)
        {
            Principal other = obj as Principal;
            if (other == null || Object == null || other.Object == null)
            {
                return ReferenceEquals(this, obj);
            }

            return Object.Guid == other.Object.Guid;
        }

        public override int GetHashCode()
        {
            return Object == null ? base.GetHashCode() : Object.Guid.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }

        public void Dispose()
        {
        }

        internal string Get(string attribute)
        {
            string value;
            if (queryValues.TryGetValue(attribute, out value))
            {
                return value;
            }

            return Object == null ? null : Object.First(attribute) as string;
        }

        internal void Set(string attribute, string value)
        {
            queryValues[attribute] = value;
        }

        internal IEnumerable<KeyValuePair<string, string>> QueryValues
        {
            get { return queryValues; }
        }

        internal static Principal Wrap(DirectoryObject obj, PrincipalContext context)
        {
            if (obj.IsUser)
            {
                return new UserPrincipal(context, obj);
            }

            // Any other object gives null in this stub, where the library returns a
            // ComputerPrincipal for a computer account.
            return obj.IsGroup ? new GroupPrincipal(context, obj) : null;
        }

        /// <summary>The one object of the class under the context whose identity of that type is the value.</summary>
        internal static Principal Find(PrincipalContext context, IdentityType identityType, string identityValue, string className)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (identityValue == null)
            {
                throw new ArgumentNullException("identityValue");
            }

            Func<DirectoryObject, bool> matches;
            switch (identityType)
            {
                case IdentityType.Sid:
                    SecurityIdentifier sid = new SecurityIdentifier(identityValue);
                    matches = o => sid == o.Sid;
                    break;
                case IdentityType.Guid:
                    Guid guid = new Guid(identityValue);
                    matches = o => o.Guid == guid;
                    break;
                case IdentityType.DistinguishedName:
                    matches = o => o.Dn.Equals(identityValue, StringComparison.OrdinalIgnoreCase);
                    break;
                case IdentityType.SamAccountName:
                    // DOMAIN\account names the domain as well; it must be the context's.
                    string account = identityValue;
                    int slash = identityValue.IndexOf('\\');
                    if (slash >= 0)
                    {
                        if (context.Store.FindDomain(identityValue.Substring(0, slash)) != context.Domain)
                        {
                            return null;
                        }

                        account = identityValue.Substring(slash + 1);
                    }

                    matches = o => account.Equals(o.First("sAMAccountName") as string, StringComparison.OrdinalIgnoreCase);
                    break;
                case IdentityType.UserPrincipalName:
                    matches = o => identityValue.Equals(o.First("userPrincipalName") as string, StringComparison.OrdinalIgnoreCase);
                    break;
                default:
                    matches = o => identityValue.Equals(o.Name, StringComparison.OrdinalIgnoreCase);
                    break;
            }

            List<DirectoryObject> found = context.ObjectsOfClass(className).Where(matches).Take(2).ToList();
            if (found.Count > 1)
            {
                throw new MultipleMatchesException("Multiple principals contain a matching Identity.");
            }

            return found.Count == 0 ? null : Wrap(found[0], context);
        }
    }

    public class AuthenticablePrincipal : Principal
    {
        internal AuthenticablePrincipal(PrincipalContext context, DirectoryObject obj)
            : base(context, obj)
        {
        }

        internal override string ObjectClass
        {
            get { return "user"; }
        }

        /// <summary>False when userAccountControl has ACCOUNTDISABLE (2); null for an example principal.</summary>
        public bool? Enabled
        {
            get
            {
                if (Object == null)
                {
                    return null;
                }

                object control = Object.First("userAccountControl");
                return control == null || (Convert.ToInt32(control, System.Globalization.CultureInfo.InvariantCulture) & 2) == 0;
            }
        }
    }

    public class UserPrincipal : AuthenticablePrincipal
    {
        public UserPrincipal(PrincipalContext context)
            : base(context, null)
        {
        }

        internal UserPrincipal(PrincipalContext context, DirectoryObject obj)
            : base(context, obj)
        {
        }

        public string GivenName
        {
            get { return Get("givenName"); }
            set { Set("givenName", value); }
        }

        public string Surname
        {
            get { return Get("sn"); }
            set { Set("sn", value); }
        }

        public string EmailAddress
        {
            get { return Get("mail"); }
            set { Set("mail", value); }
        }

        public static UserPrincipal FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue)
        {
            return (UserPrincipal)Find(context, identityType, identityValue, "user");
        }
    }

    public class GroupPrincipal : Principal
    {
        public GroupPrincipal(PrincipalContext context)
            : base(context, null)
        {
        }

        internal GroupPrincipal(PrincipalContext context, DirectoryObject obj)
            : base(context, obj)
        {
        }

        internal override string ObjectClass
        {
            get { return "group"; }
        }

        /// <summary>Whether groupType has the security flag; null for an example principal.</summary>
        public bool? IsSecurityGroup
        {
            get
            {
                object groupType = Object == null ? null : Object.First("groupType");
                return groupType == null ? (bool?)null : ((int)groupType & unchecked((int)0x80000000)) != 0;
            }
        }

        public static GroupPrincipal FindByIdentity(PrincipalContext context, IdentityType identityType, string identityValue)
        {
            return (GroupPrincipal)Find(context, identityType, identityValue, "group");
        }

        public PrincipalSearchResult<Principal> GetMembers()
        {
            return GetMembers(false);
        }

        /// <summary>
        /// The group's members (users and groups, in any domain of the forest); recursive, the users of the group
        /// and of every group nested in it, each once, and no groups.
        /// </summary>
        public PrincipalSearchResult<Principal> GetMembers(bool recursive)
        {
            if (Object == null)
            {
                throw new InvalidOperationException("This principal has not been saved to the directory.");
            }

            List<Principal> members = new List<Principal>();
            HashSet<DirectoryObject> seen = new HashSet<DirectoryObject> { Object };
            AddMembers(Object, recursive, seen, members);
            return new PrincipalSearchResult<Principal>(members);
        }

        private static void AddMembers(DirectoryObject group, bool recursive, HashSet<DirectoryObject> seen, List<Principal> members)
        {
            foreach (string dn in group.Get("member", false).Cast<string>())
            {
                DirectoryObject member = group.Store.FindByDn(dn);
                if (member == null || !seen.Add(member))
                {
                    continue;
                }

                if (recursive && member.IsGroup)
                {
                    AddMembers(member, true, seen, members);
                }
                else
                {
                    members.Add(Wrap(member, new PrincipalContext(member.Store, member.Domain)));
                }
            }
        }
    }

    public class PrincipalSearchResult<T> : IEnumerable<T>, IDisposable
    {
        private readonly List<T> results;

        internal PrincipalSearchResult(List<T> results)
        {
            this.results = results;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return results.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Finds the users or groups (by the class of the example) under the example's context whose attributes match
    /// each property set on the example, without regard to case; "*" in a value is a wildcard.
    /// </summary>
    public class PrincipalSearcher : IDisposable
    {
        public PrincipalSearcher()
        {
        }

        public PrincipalSearcher(Principal queryFilter)
        {
            QueryFilter = queryFilter;
        }

        public Principal QueryFilter { get; set; }

        public PrincipalSearchResult<Principal> FindAll()
        {
            if (QueryFilter == null)
            {
                throw new InvalidOperationException("A query filter must be set before searching.");
            }

            if (QueryFilter.Object != null)
            {
                throw new InvalidOperationException("A principal that is in the directory cannot be a query filter.");
            }

            StringBuilder filter = new StringBuilder("(&(objectClass=" + QueryFilter.ObjectClass + ")");
            foreach (KeyValuePair<string, string> value in QueryFilter.QueryValues.Where(v => v.Value != null))
            {
                filter.Append("(").Append(value.Key).Append("=").Append(EscapeKeepingWildcards(value.Value)).Append(")");
            }

            filter.Append(")");
            PrincipalContext context = QueryFilter.Context;
            using (DirectorySearcher searcher = new DirectorySearcher(new DirectoryEntry(context.Root, context.Domain.DnsName), filter.ToString()))
            {
                return new PrincipalSearchResult<Principal>(searcher.FindAll().Cast<SearchResult>()
                    .Select(r => Principal.Wrap(r.Object, context)).ToList());
            }
        }

        public Principal FindOne()
        {
            return FindAll().FirstOrDefault();
        }

        public void Dispose()
        {
        }

        private static string EscapeKeepingWildcards(string value)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': escaped.Append(@"\5c"); break;
                    case '(': escaped.Append(@"\28"); break;
                    case ')': escaped.Append(@"\29"); break;
                    case '\0': escaped.Append(@"\00"); break;
                    default: escaped.Append(c); break;
                }
            }

            return escaped.ToString();
        }
    }
}
