using TELBEZO.Client.Shared;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Shared;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Util.DebugTools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Cache
{
    /// <summary>
    /// Creates a cache client to query the server for a list of
    /// all libraries the user is a member of.  
    /// This implements ILibraryCache and 
    /// IObservableRangeCollection&lt;MyLibrary&gt;
    /// </summary>
    public class LibraryCache : CacheBase<MyLibrary>, ILibraryCache
    {

        private readonly ILibraryClient _libraryClient;

        public LibraryCache(ILibraryClient libraryClient, IExceptionHandler exceptionHandler)
            : base(exceptionHandler)
        {
            _libraryClient = libraryClient;
        }

        /// <summary>
        /// Refreshes the list of libraries, including 'public' and 'private'
        /// </summary>
        public override async Task RefreshAsync()
        {
            // A null result empties the cache, while an empty list removes every entry through the
            // steps below.
            IEnumerable<MyLibrary> libraries = await _libraryClient.GetMyLibrariesAsync();

            if (libraries == null)
            {

                Clear();
                return;
            }

            if (Count > 0)
            {

                // Remove items that no longer exist.
                var itemsToRemove = this.Where(oldItem => !libraries.Any(newItem => newItem.Id == oldItem.Id)).ToArray();
                // The stale entries are copied out with ToArray first, so the collection is not
                // changed while it is being enumerated.
                RemoveRange(itemsToRemove);
            }

            // Add or Update the libraries.
            foreach (var item in libraries)
            {
                // Entries are matched by Id only. If the server list repeats an Id, the later
                // entry replaces the earlier one.
                var tagItem = this.FirstOrDefault(x => x.Id == item.Id);
                if (tagItem == null)
                {
                    // Add new library.
                    Add(item);
                }
                else
                {
                    // Replacing in place keeps an existing library at its current position. Only
                    // new libraries are appended at the end.
                    int index = IndexOf(tagItem);

                    // Update the library.
                    this[index] = item;
                }
            }
        }



        /// <summary>
        /// Gets an ordered collection of libraries given a filter by role
        /// </summary>
        public IEnumerable<MyLibrary> GetByRole(LibraryRole role)
        {
            // The query is deferred, so it reads the cache as it stands when enumerated.
            return from lib in this
                   where lib.Role == role
                   orderby lib.Name
                   select lib;
        }


        /// <summary>
        /// Gets a dictionary of organization / ILibrary pairs, but only for organizations where the current user is an administrator.
        /// </summary>
        public IReadOnlyDictionary<IdName, List<MyLibrary>> GetAdminLibrariesByOrganization()
        {
            // Returns a snapshot. With no administrator libraries the dictionary is empty.
            var results = this
                .Where(i => i.Role == LibraryRole.Administrator)
                .GroupBy(
                    i => i.Organization,
                    i => i,
                    (g, l) => new
                    {
                        Key = g,
                        Libraries = l.ToList()
                    })
                .ToDictionary(k => k.Key, v => v.Libraries);

            return results;
        }

        #region ObservableRangeCollection 
        /// <summary>
        /// Moves an Item from one spot to another. 
        /// </summary>
        void IObservableRangeCollection<MyLibrary>.Move(int oldIndex, int newIndex)
        {
            if (oldIndex == newIndex)
            {
                return;
            }

            // newIndex refers to the list after removal: moving 0 to 2 in [a, b, c] gives [b, c,
            // a].
            var item = Collection[oldIndex];
            Collection.RemoveAt(oldIndex);
            Collection.Insert(newIndex, item);

            // A single change notification covers both the removal and the insertion.
            InvokeCollectionChanged();
        }
        #endregion
    }
}
