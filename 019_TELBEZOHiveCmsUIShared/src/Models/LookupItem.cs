/*
 * Holds a value with the text shown for it when picking from a list.
 */
namespace TELBEZO.Hive.Cms.UI.Shared.Models
{
    public class LookupItem
    {
        public string Value { get; set; }
        public string DisplayValue { get; set; }


        public override bool Equals(object obj)
        {
            var item = obj as LookupItem;
            // Only Value is compared, so items that differ just in DisplayValue count as equal,
            // and null or other types never do.
            return ((item != null) && (item.Value == Value));
        }


        public LookupItem Clone()
        {
            return new LookupItem() { Value = Value, DisplayValue = DisplayValue };
        }
    }
}
