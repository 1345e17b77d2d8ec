namespace TELBEZO.AutoCAD.Storage.Models
{
    /// <summary>
    /// Where a TELBEZO Standards document property is kept in a drawing: its key, the dictionary of the named objects
    /// dictionary that holds it and the entry of that dictionary.
    /// </summary>
    public class StorageBag
    {
        /// <summary>The property's key (the name it is written under in the drawing's summary info).</summary>
        public string Key { get; set; }

        /// <summary>The name of the dictionary, in the named objects dictionary, that holds the property.</summary>
        public string HiveNod { get; set; }

        /// <summary>The name of the property's entry (an xrecord) in that dictionary.</summary>
        public string Entry { get; set; }
    }
}
