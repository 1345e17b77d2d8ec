// Stand-in for System.DirectoryServices, .ActiveDirectory and .AccountManagement, written for this project: not
// Microsoft's code. This file holds System.DirectoryServices: entries bound by ADsPath and searches, over the
// directory of DirectoryStore.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.InteropServices;
using System.DirectoryServices.StandIn;

namespace System.DirectoryServices
{
    public enum SearchScope
    {
        Base = 0,
        OneLevel = 1,
        Subtree = 2,
    }

    public class DirectoryServicesCOMException : COMException
    {
        public DirectoryServicesCOMException(string message, int errorCode)
            : base(message, errorCode)
        {
        }
    }

    /// <summary>
    /// An object of the directory, named by an ADsPath: LDAP://rootDSE, LDAP://&lt;DN&gt;, LDAP://&lt;server&gt;/&lt;DN&gt;
    /// or LDAP://&lt;server&gt; (the server a domain's DNS or NetBIOS name or one of its domain controllers; without one,
    /// the current domain). It is bound when first read; a path that names nothing throws then.
    /// </summary>
    public class DirectoryEntry : IDisposable
    {
        private DirectoryObject bound;
        private string server;

        public DirectoryEntry(string path)
        {
            Path = path;
        }

        internal DirectoryEntry(DirectoryObject obj, string server)
        {
            bound = obj;
            this.server = server;
            Path = BuildPath(server, obj.Dn);
        }

        /// <summary>
        /// Setting Path on an entry that is already bound leaves it bound to its old object in this
        /// stub; the real setter unbinds, so the next read binds to the new path.
        /// </summary>
        public string Path { get; set; }

        public string Name
        {
            get { return Bind().Rdn; }
        }

        public string SchemaClassName
        {
            get { return Bind().ClassName; }
        }

        public Guid Guid
        {
            get { return Bind().Guid; }
        }

        public PropertyCollection Properties
        {
            get { return new PropertyCollection(Bind()); }
        }

        public DirectoryEntries Children
        {
            get { return new DirectoryEntries(Bind(), server); }
        }

        public static bool Exists(string path)
        {
            try
            {
                new DirectoryEntry(path).Bind();
                return true;
            }
            catch (COMException)
            {
                // This stub returns false for every COMException, an unreachable server included;
                // the real Exists returns false only when the object or path is not found and
                // rethrows other errors.
                return false;
            }
        }

        /// <summary>
        /// Close and Dispose do nothing in this stub; the real ones release the bound ADSI object.
        /// </summary>
        public void Close()
        {
        }

        public void Dispose()
        {
        }

        internal static string BuildPath(string server, string dn)
        {
            string escapedDn = dn.Replace("/", "\\/");
            return "LDAP://" + (string.IsNullOrEmpty(server) ? escapedDn : server + "/" + escapedDn);
        }

        internal DirectoryObject Bind()
        {
            if (bound != null)
            {
                return bound;
            }

            DirectoryStore store = DirectoryStore.Current;
            if (store == null)
            {
                throw new DirectoryServicesCOMException("The specified domain either does not exist or could not be contacted.", unchecked((int)0x8007054B));
            }

            string rest = Path ?? string.Empty;
            int scheme = rest.IndexOf("://", StringComparison.Ordinal);
            string provider = scheme < 0 ? string.Empty : rest.Substring(0, scheme);
            if (!provider.Equals("LDAP", StringComparison.OrdinalIgnoreCase) && !provider.Equals("GC", StringComparison.OrdinalIgnoreCase))
            {
                throw new DirectoryServicesCOMException("Unknown error (0x80005000)", unchecked((int)0x80005000));
            }

            // LDAP://server/DN, LDAP://DN, LDAP://rootDSE or LDAP://server; a "/" inside the DN is written "\/".
            rest = rest.Substring(scheme + 3);
            string dn = rest;
            string serverName = null;
            int slash = FirstUnescapedSlash(rest);
            if (slash >= 0)
            {
                serverName = rest.Substring(0, slash);
                dn = rest.Substring(slash + 1);
            }
            else if (!rest.Contains("=") && !rest.Equals("rootDSE", StringComparison.OrdinalIgnoreCase))
            {
                serverName = rest;
                dn = string.Empty;
            }

            dn = dn.Replace("\\/", "/");
            DomainData domain = store.FindDomain(serverName);
            if (domain == null)
            {
                throw new DirectoryServicesCOMException("The server is not operational.", unchecked((int)0x8007203A));
            }

            DirectoryObject obj;
            if (dn.Equals("rootDSE", StringComparison.OrdinalIgnoreCase))
            {
                obj = DirectoryObject.RootDse(store, domain);
            }
            else
            {
                obj = dn.Length == 0 ? domain.Root : store.FindByDn(dn);
            }

            if (obj == null)
            {
                throw new DirectoryServicesCOMException("There is no such object on the server.", unchecked((int)0x80072030));
            }

            server = string.IsNullOrEmpty(serverName) ? null : serverName;
            bound = obj;
            return obj;
        }

        private static int FirstUnescapedSlash(string text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\')
                {
                    i++;
                }
                else if (text[i] == '/')
                {
                    return i;
                }
            }

            return -1;
        }

        internal string Server
        {
            get
            {
                Bind();
                return server;
            }
        }
    }

    /// <summary>The objects right under an entry in the tree, in the directory's order.</summary>
    public class DirectoryEntries : IEnumerable
    {
        private readonly DirectoryObject parent;
        private readonly string server;

        internal DirectoryEntries(DirectoryObject parent, string server)
        {
            this.parent = parent;
            this.server = server;
        }

        public IEnumerator GetEnumerator()
        {
            return parent.Children.Select(child => new DirectoryEntry(child, server)).ToList().GetEnumerator();
        }
    }

    /// <summary>The attributes of an entry, by LDAP name (case does not matter).</summary>
    public class PropertyCollection
    {
        private readonly DirectoryObject obj;

        internal PropertyCollection(DirectoryObject obj)
        {
            this.obj = obj;
        }

        public PropertyValueCollection this[string propertyName]
        {
            get { return new PropertyValueCollection(propertyName, obj.Read(propertyName)); }
        }

        public int Count
        {
            get { return obj.AttributeNames.Count(); }
        }

        public ICollection PropertyNames
        {
            get { return obj.AttributeNames.ToList(); }
        }

        public bool Contains(string propertyName)
        {
            return obj.Read(propertyName).Count > 0;
        }
    }

    /// <summary>The values of one attribute; Value is null, the one value, or all of them as object[].</summary>
    public class PropertyValueCollection : IEnumerable
    {
        private readonly List<object> values;

        internal PropertyValueCollection(string propertyName, List<object> values)
        {
            PropertyName = propertyName;
            this.values = values;
        }

        public string PropertyName { get; private set; }

        public object Value
        {
            get { return values.Count == 0 ? null : values.Count == 1 ? values[0] : values.ToArray(); }
        }

        public int Count
        {
            get { return values.Count; }
        }

        public object this[int index]
        {
            get { return values[index]; }
        }

        public bool Contains(object value)
        {
            return values.Contains(value);
        }

        public IEnumerator GetEnumerator()
        {
            return values.GetEnumerator();
        }
    }

    /// <summary>Runs an LDAP filter under SearchRoot (the current domain when none is set), in SearchScope.</summary>
    public class DirectorySearcher : IDisposable
    {
        public DirectorySearcher(DirectoryEntry searchRoot)
            : this(searchRoot, null)
        {
        }

        public DirectorySearcher(DirectoryEntry searchRoot, string filter)
        {
            SearchRoot = searchRoot;
            Filter = filter ?? "(objectClass=*)";
            PropertiesToLoad = new StringCollection();
            SearchScope = SearchScope.Subtree;
        }

        public DirectoryEntry SearchRoot { get; set; }

        public string Filter { get; set; }

        public StringCollection PropertiesToLoad { get; private set; }

        public SearchScope SearchScope { get; set; }

        public SearchResult FindOne()
        {
            return Search().FirstOrDefault();
        }

        public SearchResultCollection FindAll()
        {
            return new SearchResultCollection(Search().ToList());
        }

        public void Dispose()
        {
        }

        private IEnumerable<SearchResult> Search()
        {
            LdapFilter filter = LdapFilter.Parse(Filter);
            DirectoryEntry root = SearchRoot ?? new DirectoryEntry("LDAP://");
            DirectoryObject start = root.Bind();
            string server = root.Server;
            List<string> load = PropertiesToLoad.Cast<string>().ToList();
            IEnumerable<DirectoryObject> scope;
            switch (SearchScope)
            {
                case SearchScope.Base:
                    scope = new[] { start };
                    break;
                case SearchScope.OneLevel:
                    scope = start.Children;
                    break;
                default:
                    scope = Subtree(start);
                    break;
            }

            return scope.Where(filter.Matches).Select(o => new SearchResult(o, server, load)).ToList();
        }

        private static IEnumerable<DirectoryObject> Subtree(DirectoryObject start)
        {
            yield return start;
            foreach (DirectoryObject child in start.Children)
            {
                foreach (DirectoryObject descendant in Subtree(child))
                {
                    yield return descendant;
                }
            }
        }
    }

    public class SearchResult
    {
        private readonly DirectoryObject obj;
        private readonly string server;

        internal SearchResult(DirectoryObject obj, string server, List<string> propertiesToLoad)
        {
            this.obj = obj;
            this.server = server;
            Path = DirectoryEntry.BuildPath(server, obj.Dn);
            Properties = new ResultPropertyCollection(obj, Path, propertiesToLoad);
        }

        public string Path { get; private set; }

        public ResultPropertyCollection Properties { get; private set; }

        internal DirectoryObject Object
        {
            get { return obj; }
        }

        public DirectoryEntry GetDirectoryEntry()
        {
            return new DirectoryEntry(obj, server);
        }
    }

    public class SearchResultCollection : IEnumerable, IDisposable
    {
        private readonly List<SearchResult> results;

        internal SearchResultCollection(List<SearchResult> results)
        {
            this.results = results;
        }

        public int Count
        {
            get { return results.Count; }
        }

        public SearchResult this[int index]
        {
            get { return results[index]; }
        }

        public IEnumerator GetEnumerator()
        {
            return results.GetEnumerator();
        }

        /// <summary>
        /// This does nothing in this stub, while the real Dispose frees the unmanaged search
        /// handle.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The attributes a search loaded (all of them when PropertiesToLoad is empty) and "adspath", under lower-case
    /// names; an attribute that was not loaded gives an empty collection.
    /// </summary>
    public class ResultPropertyCollection
    {
        private readonly Dictionary<string, ResultPropertyValueCollection> values = new Dictionary<string, ResultPropertyValueCollection>(StringComparer.OrdinalIgnoreCase);

        internal ResultPropertyCollection(DirectoryObject obj, string path, List<string> propertiesToLoad)
        {
            IEnumerable<string> names = propertiesToLoad.Count == 0 ? obj.AttributeNames.ToList() : propertiesToLoad;
            foreach (string name in names)
            {
                List<object> read = obj.Read(name);
                if (read.Count > 0)
                {
                    values[name.ToLowerInvariant()] = new ResultPropertyValueCollection(read);
                }
            }

            values["adspath"] = new ResultPropertyValueCollection(new List<object> { path });
        }

        public ResultPropertyValueCollection this[string name]
        {
            get
            {
                ResultPropertyValueCollection found;
                return values.TryGetValue(name, out found) ? found : new ResultPropertyValueCollection(new List<object>());
            }
        }

        public ICollection PropertyNames
        {
            get { return values.Keys.ToList(); }
        }

        public bool Contains(string propertyName)
        {
            return values.ContainsKey(propertyName);
        }
    }

    public class ResultPropertyValueCollection : IEnumerable
    {
        private readonly List<object> values;

        internal ResultPropertyValueCollection(List<object> values)
        {
            this.values = values;
        }

        public int Count
        {
            get { return values.Count; }
        }

        public object this[int index]
        {
            get { return values[index]; }
        }

        public IEnumerator GetEnumerator()
        {
            return values.GetEnumerator();
        }
    }
}
