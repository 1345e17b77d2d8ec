// Stand-in for System.DirectoryServices, .ActiveDirectory and .AccountManagement, written for this project: not
// Microsoft's code. This file holds System.DirectoryServices.ActiveDirectory: the forest of DirectoryStore, its
// domains and their domain controllers.
using System;
using System.Collections;
using System.DirectoryServices.StandIn;

namespace System.DirectoryServices.ActiveDirectory
{
    public enum DirectoryContextType
    {
        Domain = 0,
        Forest = 1,
        DirectoryServer = 2,
    }

    public class DirectoryContext
    {
        public DirectoryContext(DirectoryContextType contextType, string name)
        {
            ContextType = contextType;
            Name = name;
        }

        public DirectoryContextType ContextType { get; private set; }

        public string Name { get; private set; }
    }

    public class ActiveDirectoryOperationException : Exception
    {
        public ActiveDirectoryOperationException(string message)
            : base(message)
        {
        }
    }

    public class ActiveDirectoryObjectNotFoundException : Exception
    {
        public ActiveDirectoryObjectNotFoundException(string message, Type type, string name)
            : base(message)
        {
            Type = type;
            Name = name;
        }

        public Type Type { get; private set; }

        public string Name { get; private set; }
    }

    /// <summary>The forest of the directory file; its name is that of its root domain (the file's first).</summary>
    public class Forest
    {
        private readonly DirectoryStore store;

        internal Forest(DirectoryStore store)
        {
            this.store = store;
        }

        public string Name
        {
            get { return store.ForestName; }
        }

        public DomainCollection Domains
        {
            get { return new DomainCollection(store); }
        }

        public static Forest GetCurrentForest()
        {
            return CurrentStore().GetForestObject();
        }

        public override string ToString()
        {
            return Name;
        }

        internal static DirectoryStore CurrentStore()
        {
            DirectoryStore store = DirectoryStore.Current;
            if (store == null)
            {
                throw new ActiveDirectoryOperationException("Current security context is not associated with an Active Directory domain or forest.");
            }

            return store;
        }
    }

    /// <summary>A domain of the forest, named by its DNS name.</summary>
    public class Domain
    {
        private readonly DirectoryStore store;
        private readonly DomainData data;

        internal Domain(DirectoryStore store, DomainData data)
        {
            this.store = store;
            this.data = data;
        }

        public string Name
        {
            get { return data.DnsName; }
        }

        public Forest Forest
        {
            get { return store.GetForestObject(); }
        }

        /// <summary>The domain of the current user (the file's currentDomain).</summary>
        public static Domain GetCurrentDomain()
        {
            DirectoryStore store = Forest.CurrentStore();
            return store.GetDomainObject(store.CurrentDomain);
        }

        /// <summary>The domain that a Domain context names, by its DNS or NetBIOS name or one of its domain controllers.</summary>
        public static Domain GetDomain(DirectoryContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            DirectoryStore store = Forest.CurrentStore();
            DomainData data = string.IsNullOrWhiteSpace(context.Name) ? null : store.FindDomain(context.Name);
            // Any context type but Domain throws ActiveDirectoryObjectNotFoundException in this
            // stub; the real GetDomain also accepts a DirectoryServer context and throws
            // ArgumentException for the other types.
            if (context.ContextType != DirectoryContextType.Domain || data == null)
            {
                throw new ActiveDirectoryObjectNotFoundException("The specified domain does not exist or cannot be contacted.", typeof(Domain), context.Name);
            }

            return store.GetDomainObject(data);
        }

        public DomainController FindDomainController()
        {
            if (data.Controllers.Count == 0)
            {
                throw new ActiveDirectoryObjectNotFoundException("A domain controller could not be found in domain " + Name + ".", typeof(DomainController), null);
            }

            // This stub always returns the first listed controller, while the real method asks the
            // domain controller locator and may return any reachable one.
            return new DomainController(data.Controllers[0], this);
        }

        /// <summary>The domain's own object: LDAP://&lt;DNS name&gt;/&lt;DN&gt;.</summary>
        public DirectoryEntry GetDirectoryEntry()
        {
            return new DirectoryEntry(data.Root, data.DnsName);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class DomainController
    {
        internal DomainController(string name, Domain domain)
        {
            Name = name;
            Domain = domain;
        }

        public string Name { get; private set; }

        public Domain Domain { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>The domains of the forest, the root domain first.</summary>
    public class DomainCollection : ReadOnlyCollectionBase
    {
        internal DomainCollection(DirectoryStore store)
        {
            foreach (DomainData data in store.Domains)
            {
                InnerList.Add(store.GetDomainObject(data));
            }
        }

        public Domain this[int index]
        {
            get { return (Domain)InnerList[index]; }
        }

        public bool Contains(Domain domain)
        {
            return InnerList.Contains(domain);
        }
    }
}
