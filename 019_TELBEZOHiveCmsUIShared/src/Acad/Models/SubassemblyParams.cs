/*
 * Describes one named parameter: its data type, display name and description, a selected
 * LookupItem value, the items it may choose from, and a text form of the value. Clone builds a new
 * instance whose lookup items come from LookupItem.Clone rather than being shared references.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Models
{
    /// <summary>
    /// SubassemblyParams
    /// </summary>
    public class SubassemblyParams
    {
        #region public properties
        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// DataType
        /// </summary>
        public string DataType { get; set; }
        /// <summary>
        /// DisplayName
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Value
        /// </summary>
        public TELBEZO.Hive.Cms.UI.Shared.Models.LookupItem Value { get; set; }
        /// <summary>
        /// ValueChoices
        /// </summary>
        public IEnumerable<TELBEZO.Hive.Cms.UI.Shared.Models.LookupItem> ValueChoices { get; set; }
        /// <summary>
        /// ValueText
        /// </summary>
        public string ValueText { get; set; }
        #endregion

        #region public methods
        /// <summary>
        /// Clone
        /// </summary>
        public SubassemblyParams Clone()
        {
            // Strings are copied as references, which is harmless because strings are immutable. A
            // null Value or ValueChoices stays null. ValueChoices is a deferred Select, so the
            // choices are cloned each time the copy is enumerated, not once here, and the copy
            // follows any later changes to the source sequence.
            return new SubassemblyParams()
            {
                Name = Name,
                DataType = DataType,
                DisplayName = DisplayName,
                Description = Description,
                Value = Value == null ? null : Value.Clone()
,
                ValueChoices = ValueChoices == null ? null : ValueChoices.Select(item => item.Clone()),
                ValueText = ValueText
            };
        }
        /// <summary>
        /// SubassemblyParams
        /// </summary>
        public SubassemblyParams()
        {
        }
        #endregion
    }
}
