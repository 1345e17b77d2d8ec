namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// An insertion unit the AutoCAD content processor offers for a block, by the index that
    /// BlockInsertData.InsUnits keeps, and which of the unit's text boxes the settings show.
    /// </summary>
    public class InsertInsUnit
    {
        public string Description { get; set; }

        public int Index { get; set; }

        public bool ShowMultiplierTextBox { get; set; }

        public bool ShowCustomMultiplierTextBox { get; set; }

        public bool EnableMeasurementDescription { get; set; }
    }
}
