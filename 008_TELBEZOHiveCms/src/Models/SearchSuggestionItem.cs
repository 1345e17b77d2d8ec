/*
 * An immutable search suggestion that takes its group header from its type. Two suggestions are
 * equal when their name, type and value are equal, and GetValue casts the stored value back to the
 * type the caller asks for.
 */
namespace TELBEZO.Hive.Cms.Models
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

    #endregion

    public class SearchSuggestionItem
    {
        #region Fields

        /// <summary>
        /// All fields are readonly and set only in the constructor, so an item does not change
        /// after it is built.
        /// </summary>
        private readonly string name;
        private readonly SearchSuggestionType type;
        private readonly string groupHeader;
        private readonly object value;

        #endregion

        #region Properties

        public string Name => name;
        public SearchSuggestionType Type => type;
        public string GroupHeader => groupHeader;
        public object Value => value;

        #endregion

        public SearchSuggestionItem(string name, SearchSuggestionType type, object value)
        {
            this.name = name;
            this.type = type;
            this.value = value;

            // Maps each type to a fixed header, so that Folder is grouped under "Recommended". A
            // type with no case here leaves groupHeader null.
            switch (type)
            {
                case SearchSuggestionType.Search:
                    {
                        groupHeader = "Presets";
                        break;
                    }
                case SearchSuggestionType.Folder:
                    {
                        groupHeader = "Recommended";
                        break;
                    }
                case SearchSuggestionType.Revit:
                    {
                        groupHeader = "Revit";
                        break;
                    }
                case SearchSuggestionType.BIM360:
                    {
                        groupHeader = "BIM 360";
                        break;
                    }
                case SearchSuggestionType.Acad:
                    {
                        groupHeader = "Autocad";
                        break;
                    }
                case SearchSuggestionType.TBX:
                    {
                        groupHeader = "ToolBox";
                        break;
                    }
                case SearchSuggestionType.Zendesk:
                    {
                        groupHeader = "Help";
                        break;
                    }
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException when value is not a T. A null value cast to a
        /// non-nullable value type throws NullReferenceException.
        /// </summary>
        public T GetValue<T>()
        {
            return (T)value;
        }

        #region Overrides

        /// <summary>
        /// GroupHeader is left out of the comparison because it comes only from Type. Value is
        /// compared with its own Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is SearchSuggestionItem item &&
                   Name == item.Name &&
                   Type == item.Type &&
                   EqualityComparer<object>.Default.Equals(Value, item.Value);
        }

        public override string ToString()
        {
            return name;
        }

        public override int GetHashCode()
        {
            // Mixes the same three fields that Equals compares, so equal items get equal hash
            // codes. In an unchecked context the multiplications wrap around when they overflow.
            var hashCode = -1060884664;
            hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = (hashCode * -1521134295) + Type.GetHashCode();
            hashCode = (hashCode * -1521134295) + EqualityComparer<object>.Default.GetHashCode(Value);
            return hashCode;
        }

        #endregion
    }
}
