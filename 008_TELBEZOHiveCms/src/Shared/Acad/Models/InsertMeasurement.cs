namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// A measurement system the AutoCAD content processor offers for a block (e.g. "Imperial"), by the index
    /// that BlockInsertData.Measurement keeps.
    /// </summary>
    public class InsertMeasurement
    {
        public int Idx { get; set; }

        public string Description { get; set; }
    }
}
