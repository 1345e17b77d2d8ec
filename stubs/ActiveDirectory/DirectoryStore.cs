// Stand-in for System.DirectoryServices, .ActiveDirectory and .AccountManagement, written for this project: not
// Microsoft's code. This file holds the directory itself: a forest read from the stand-in's own XML file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Xml.Linq;

namespace System.DirectoryServices.StandIn
{
    /// <summary>
    /// The forest that every directory call of the stand-in reads. It is read from the XML file named by the
    /// environment variable TELBEZO_AD_DIRECTORY, and read again when that file (or the variable) changes. Without the
    /// variable or the file this machine belongs to no domain, and the calls fail as they do on such a machine.
    /// The file:
    /// <code>
    /// &lt;forest currentDomain="corp.example"&gt;                 the first domain is the forest root
    ///   &lt;domain dns="corp.example" netbios="CORP" sid="S-1-5-21-1-2-3"&gt;
    ///     &lt;domainController name="dc1.corp.example" /&gt;      a domain without one cannot be reached
    ///     &lt;container name="Users"&gt;                            CN=Users,DC=corp,DC=example
    ///       &lt;user name="Ann Lee" rid="1107" sAMAccountName="alee" userPrincipalName="alee@corp.example"
    ///             givenName="Ann" sn="Lee" displayName="Ann Lee" mail="ann.lee@corp.example"
    ///             title="Account Manager" mobile="+1 555 0101" description="..." disabled="false"&gt;
    ///         &lt;proxyAddresses&gt;SMTP:ann.lee@corp.example&lt;/proxyAddresses&gt;
    ///         &lt;proxyAddresses&gt;smtp:ann@corp.example&lt;/proxyAddresses&gt;
    ///       &lt;/user&gt;
    ///     &lt;/container&gt;
    ///     &lt;organizationalUnit name="Sales"&gt;                   OU=Sales,DC=corp,DC=example; OUs nest
    ///       &lt;group name="Sales Team" rid="1105" sAMAccountName="SalesTeam" security="true" scope="Global"&gt;
    ///         &lt;member&gt;CORP\alee&lt;/member&gt;                   a DN, or [NETBIOS\]sAMAccountName
    ///       &lt;/group&gt;
    ///     &lt;/organizationalUnit&gt;
    ///   &lt;/domain&gt;
    /// &lt;/forest&gt;
    /// </code>
    /// An element user, group, organizationalUnit or container is a directory object of that class, named by "name"
    /// (its CN, or OU for an organizational unit). "rid" gives its objectSid (the domain's SID and the rid),
    /// "objectGUID" its GUID (else one made from its SID or DN), "disabled" its userAccountControl (512, or 514 when
    /// disabled), "security" (default true) and "scope" (Global, DomainLocal, Universal) a group's groupType. Any
    /// other XML attribute is an LDAP attribute of that name with that value, and any other child element a value
    /// of the multi-valued LDAP attribute of its name. sAMAccountName defaults to the name; objectCategory is the
    /// class's short category name (person for a user); memberOf is made from the groups' members.
    /// </summary>
    internal sealed class DirectoryStore
    {
        internal const string VariableName = "TELBEZO_AD_DIRECTORY";

        private static readonly object Sync = new object();
        private static DirectoryStore loaded;
        private static string loadedPath;
        private static DateTime loadedStamp;
        private static long loadedLength;

        internal readonly List<DomainData> Domains = new List<DomainData>();
        internal DomainData CurrentDomain;
        private readonly Dictionary<string, DirectoryObject> byDn = new Dictionary<string, DirectoryObject>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<DomainData, ActiveDirectory.Domain> domainObjects = new Dictionary<DomainData, ActiveDirectory.Domain>();
        private ActiveDirectory.Forest forestObject;

        /// <summary>The directory of the file that TELBEZO_AD_DIRECTORY names, or null when there is none.</summary>
        internal static DirectoryStore Current
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(VariableName);
                if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
                {
                    return null;
                }

                lock (Sync)
                {
                    FileInfo file = new FileInfo(path);
                    if (loaded == null || loadedPath != file.FullName || loadedStamp != file.LastWriteTimeUtc || loadedLength != file.Length)
                    {
                        loaded = Load(file.FullName);
                        loadedPath = file.FullName;
                        loadedStamp = file.LastWriteTimeUtc;
                        loadedLength = file.Length;
                    }

                    return loaded;
                }
            }
        }

        internal string ForestName
        {
            get { return Domains[0].DnsName; }
        }

        internal DomainData FindDomain(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return CurrentDomain;
            }

            name = name.Trim().TrimEnd('.');
            return Domains.FirstOrDefault(d => d.DnsName.Equals(name, StringComparison.OrdinalIgnoreCase)
                || d.NetBiosName.Equals(name, StringComparison.OrdinalIgnoreCase)
                || d.Controllers.Any(c => c.Equals(name, StringComparison.OrdinalIgnoreCase)));
        }

        internal DomainData FindDomainBySid(SecurityIdentifier sid)
        {
            return Domains.FirstOrDefault(d => d.Sid == sid);
        }

        internal DirectoryObject FindByDn(string dn)
        {
            DirectoryObject found;
            return dn != null && byDn.TryGetValue(dn, out found) ? found : null;
        }

        internal IEnumerable<DirectoryObject> AllObjects
        {
            get { return byDn.Values; }
        }

        internal ActiveDirectory.Domain GetDomainObject(DomainData data)
        {
            lock (domainObjects)
            {
                ActiveDirectory.Domain domain;
                if (!domainObjects.TryGetValue(data, out domain))
                {
                    domain = new ActiveDirectory.Domain(this, data);
                    domainObjects.Add(data, domain);
                }

                return domain;
            }
        }

        internal ActiveDirectory.Forest GetForestObject()
        {
            lock (domainObjects)
            {
                return forestObject ?? (forestObject = new ActiveDirectory.Forest(this));
            }
        }

        private static DirectoryStore Load(string path)
        {
            XElement forest = XDocument.Load(path).Root;
            DirectoryStore store = new DirectoryStore();
            foreach (XElement domainElement in forest.Elements("domain"))
            {
                DomainData domain = new DomainData
                {
                    DnsName = Required(domainElement, "dns"),
                    NetBiosName = Required(domainElement, "netbios"),
                    Sid = new SecurityIdentifier(Required(domainElement, "sid")),
                };
                domain.Dn = string.Join(",", domain.DnsName.Split('.').Select(label => "DC=" + DnText.EscapeValue(label)));
                domain.Controllers.AddRange(domainElement.Elements("domainController").Select(c => Required(c, "name")));

                DirectoryObject root = new DirectoryObject(store, domain, "domainDNS", "DC", domain.DnsName.Split('.')[0], null);
                root.Set("dc", root.Name);
                root.SetSid(domain.Sid);
                domain.Root = root;
                store.Add(root);
                foreach (XElement child in domainElement.Elements().Where(e => DirectoryObject.IsObjectElement(e.Name.LocalName)))
                {
                    store.ReadObject(child, root);
                }

                store.Domains.Add(domain);
            }

            if (store.Domains.Count == 0)
            {
                throw new InvalidDataException(path + ": the forest has no domain.");
            }

            string current = (string)forest.Attribute("currentDomain");
            store.CurrentDomain = current == null ? store.Domains[0] : store.FindDomain(current);
            if (store.CurrentDomain == null)
            {
                throw new InvalidDataException(path + ": the current domain " + current + " is not a domain of the forest.");
            }

            store.ResolveMembers();
            return store;
        }

        private static string Required(XElement element, string attribute)
        {
            string value = (string)element.Attribute(attribute);
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new InvalidDataException(string.Format("The {0} element {1} has no {2}.", element.Name.LocalName, element, attribute));
            }

            return value;
        }

        private void Add(DirectoryObject obj)
        {
            if (byDn.ContainsKey(obj.Dn))
            {
                throw new InvalidDataException("Two directory objects have the name " + obj.Dn + ".");
            }

            byDn.Add(obj.Dn, obj);
        }

        private void ReadObject(XElement element, DirectoryObject parent)
        {
            string className = element.Name.LocalName;
            DirectoryObject obj = new DirectoryObject(this, parent.Domain, className, className == "organizationalUnit" ? "OU" : "CN", Required(element, "name"), parent);
            foreach (XAttribute attribute in element.Attributes())
            {
                string name = attribute.Name.LocalName;
                switch (name)
                {
                    case "name":
                        break;
                    case "rid":
                        obj.SetSid(new SecurityIdentifier(parent.Domain.Sid + "-" + uint.Parse(attribute.Value, CultureInfo.InvariantCulture)));
                        break;
                    case "objectGUID":
                        obj.Guid = new Guid(attribute.Value);
                        break;
                    case "disabled":
                        obj.Set("userAccountControl", bool.Parse(attribute.Value) ? 514 : 512);
                        break;
                    case "security":
                    case "scope":
                        break;
                    default:
                        obj.Set(name, attribute.Value);
                        break;
                }
            }

            if (obj.IsUser || obj.IsGroup)
            {
                if (obj.Sid == null)
                {
                    throw new InvalidDataException("The " + className + " " + obj.Dn + " has no rid.");
                }

                if (obj.First("sAMAccountName") == null)
                {
                    obj.Set("sAMAccountName", obj.Name);
                }
            }

            if (obj.IsUser && obj.First("userAccountControl") == null)
            {
                obj.Set("userAccountControl", 512);
            }

            if (obj.IsGroup)
            {
                // groupType: 2 global, 4 domain local, 8 universal; the security flag is the top bit.
                string scope = (string)element.Attribute("scope") ?? "Global";
                int groupType = scope.Equals("DomainLocal", StringComparison.OrdinalIgnoreCase) ? 4
                    : scope.Equals("Universal", StringComparison.OrdinalIgnoreCase) ? 8 : 2;
                if ((bool?)element.Attribute("security") ?? true)
                {
                    groupType |= unchecked((int)0x80000000);
                }

                obj.Set("groupType", groupType);
            }

            Add(obj);
            parent.Children.Add(obj);
            foreach (XElement child in element.Elements())
            {
                if (DirectoryObject.IsObjectElement(child.Name.LocalName))
                {
                    ReadObject(child, obj);
                }
                else
                {
                    obj.Get(child.Name.LocalName, true).Add(child.Value.Trim());
                }
            }
        }

        /// <summary>
        /// Turns each group's member values into DNs (a value may name the member as [NETBIOS\]sAMAccountName) and
        /// gives each member its memberOf values.
        /// </summary>
        private void ResolveMembers()
        {
            foreach (DirectoryObject group in byDn.Values.Where(o => o.IsGroup).ToList())
            {
                List<object> members = group.Get("member", false);
                for (int i = 0; i < members.Count; i++)
                {
                    string value = (string)members[i];
                    DirectoryObject member = FindByDn(value);
                    if (member == null)
                    {
                        DomainData domain = group.Domain;
                        string account = value;
                        int slash = value.IndexOf('\\');
                        if (slash > 0 && !value.Contains("="))
                        {
                            domain = FindDomain(value.Substring(0, slash));
                            account = value.Substring(slash + 1);
                        }

                        member = domain == null ? null : byDn.Values.FirstOrDefault(o => o.Domain == domain
                            && account.Equals(o.First("sAMAccountName") as string, StringComparison.OrdinalIgnoreCase));
                    }

                    if (member == null)
                    {
                        throw new InvalidDataException("The member " + value + " of the group " + group.Dn + " is not in the directory.");
                    }

                    members[i] = member.Dn;
                    member.Get("memberOf", true).Add(group.Dn);
                }
            }
        }
    }

    internal sealed class DomainData
    {
        internal string DnsName;
        internal string NetBiosName;
        internal SecurityIdentifier Sid;
        internal string Dn;
        internal readonly List<string> Controllers = new List<string>();
        internal DirectoryObject Root;
    }

    /// <summary>An object of the directory: its class, place in the tree and LDAP attributes.</summary>
    internal sealed class DirectoryObject
    {
        private static readonly Dictionary<string, string[]> ObjectClasses = new Dictionary<string, string[]>
        {
            { "user", new[] { "top", "person", "organizationalPerson", "user" } },
            { "group", new[] { "top", "group" } },
            { "organizationalUnit", new[] { "top", "organizationalUnit" } },
            { "container", new[] { "top", "container" } },
            { "domainDNS", new[] { "top", "domain", "domainDNS" } },
        };

        internal readonly DirectoryStore Store;
        internal readonly DomainData Domain;
        internal readonly string ClassName;
        internal readonly string Name;
        internal readonly string Rdn;
        internal readonly string Dn;
        internal readonly DirectoryObject Parent;
        internal readonly List<DirectoryObject> Children = new List<DirectoryObject>();
        internal readonly Dictionary<string, List<object>> Attributes = new Dictionary<string, List<object>>(StringComparer.OrdinalIgnoreCase);
        private Guid guid;

        internal DirectoryObject(DirectoryStore store, DomainData domain, string className, string rdnType, string name, DirectoryObject parent)
        {
            Store = store;
            Domain = domain;
            ClassName = className;
            Name = name;
            Parent = parent;
            Rdn = rdnType + "=" + DnText.EscapeValue(name);
            Dn = className == "domainDNS" ? domain.Dn : Rdn + "," + parent.Dn;
            Set("objectClass", ObjectClasses[className]);
            // By the short name that search filters give it ("person" for a user), not its schema entry's DN.
            Set("objectCategory", className == "user" ? "person" : className);
            Set("name", name);
            Set(rdnType.ToLowerInvariant(), name);
            Set("distinguishedName", Dn);
        }

        internal static bool IsObjectElement(string name)
        {
            return name != "domainDNS" && ObjectClasses.ContainsKey(name);
        }

        internal bool IsUser
        {
            get { return ClassName == "user"; }
        }

        internal bool IsGroup
        {
            get { return ClassName == "group"; }
        }

        internal SecurityIdentifier Sid
        {
            get
            {
                byte[] bytes = First("objectSid") as byte[];
                return bytes == null ? null : new SecurityIdentifier(bytes, 0);
            }
        }

        /// <summary>The objectGUID: the one the file gives, else one made from the SID (or the DN), the same on each read.</summary>
        internal Guid Guid
        {
            get
            {
                if (guid == Guid.Empty)
                {
                    SecurityIdentifier sid = Sid;
                    using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
                    {
                        string seed = sid != null ? sid.Value : Dn.ToLowerInvariant();
                        guid = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(seed)));
                    }
                }

                return guid;
            }

            set
            {
                guid = value;
            }
        }

        internal void SetSid(SecurityIdentifier sid)
        {
            byte[] bytes = new byte[sid.BinaryLength];
            sid.GetBinaryForm(bytes, 0);
            Set("objectSid", bytes);
        }

        internal void Set(string attribute, params object[] values)
        {
            Attributes[attribute] = values.ToList();
        }

        internal List<object> Get(string attribute, bool create)
        {
            List<object> values;
            if (!Attributes.TryGetValue(attribute, out values))
            {
                values = new List<object>();
                if (create)
                {
                    Attributes.Add(attribute, values);
                }
            }

            return values;
        }

        /// <summary>The values of an attribute as a reader gets them (objectGUID made on demand), or an empty list.</summary>
        internal List<object> Read(string attribute)
        {
            if (attribute.Equals("objectGUID", StringComparison.OrdinalIgnoreCase))
            {
                return ClassName == null ? new List<object>() : new List<object> { Guid.ToByteArray() };
            }

            return Get(attribute, false).Select(v => v is byte[] ? ((byte[])v).Clone() : v).ToList();
        }

        internal IEnumerable<string> AttributeNames
        {
            get { return ClassName == null ? Attributes.Keys : Attributes.Keys.Concat(new[] { "objectGUID" }); }
        }

        internal object First(string attribute)
        {
            return Get(attribute, false).FirstOrDefault();
        }

        /// <summary>The rootDSE of a domain: no class, no place in the tree, only its attributes.</summary>
        internal static DirectoryObject RootDse(DirectoryStore store, DomainData domain)
        {
            DirectoryObject rootDse = new DirectoryObject(store, domain);
            rootDse.Set("defaultNamingContext", domain.Dn);
            rootDse.Set("rootDomainNamingContext", store.Domains[0].Dn);
            rootDse.Set("namingContexts", store.Domains.Select(d => (object)d.Dn).ToArray());
            if (domain.Controllers.Count > 0)
            {
                rootDse.Set("dnsHostName", domain.Controllers[0]);
            }

            return rootDse;
        }

        private DirectoryObject(DirectoryStore store, DomainData domain)
        {
            Store = store;
            Domain = domain;
            Name = "rootDSE";
            Rdn = string.Empty;
            Dn = string.Empty;
        }
    }

    /// <summary>Distinguished names.</summary>
    internal static class DnText
    {
        /// <summary>Escapes an RDN value as RFC 4514 says: "Smith, J" becomes "Smith\, J".</summary>
        internal static string EscapeValue(string value)
        {
            StringBuilder escaped = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (",+\"\\<>;=".IndexOf(c) >= 0 || (i == 0 && (c == '#' || c == ' ')) || (i == value.Length - 1 && c == ' '))
                {
                    escaped.Append('\\');
                }

                escaped.Append(c);
            }

            return escaped.ToString();
        }
    }
}
