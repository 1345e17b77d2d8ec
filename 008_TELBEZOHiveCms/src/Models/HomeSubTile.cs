/*
 * A selectable tile entry with a name, a tile type, an untyped value and shared and public flags,
 * and a case-insensitive check of its name against a word.
 */
namespace TELBEZO.Hive.Cms.Models
{
    #region Using Directives

    using Shared.Models;

    #endregion

    public class HomeSubTile : ISelectableItem
    {
        #region Properties

        /// <summary>
        /// New tiles start selected, whether made by either constructor or by an object
        /// initializer.
        /// </summary>
        public bool IsSelected { get; set; } = true;
        public string Name { get; set; }
        public HomeTileType Type { get; set; }
        public object Value { get; set; }
        public bool IsShared { get; set; } = false;
        public bool IsPublic { get; set; } = false;

        #endregion

        public HomeSubTile()
        {
        }

        public HomeSubTile(string name, HomeTileType type, object value, bool isShared = false, bool isPublic = false)
        {
            Name = name;
            Type = type;
            Value = value;
            IsShared = isShared;
            IsPublic = isPublic;
        }

        /// <summary>
        /// True when the tile's header (its name) holds the word, in any case.
        /// </summary>
        public bool HeaderMatch(string word)
        {
            // A null Name makes the null-conditional yield null, and null >= 0 is false, so the
            // method returns false. An empty word matches at index 0, so any non-null Name returns
            // true. A null word with a non-null Name throws ArgumentNullException from IndexOf.
            return Name?.IndexOf(word, System.StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
