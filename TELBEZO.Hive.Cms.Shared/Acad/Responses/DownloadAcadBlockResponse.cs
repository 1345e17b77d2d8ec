namespace TELBEZO.Hive.Cms.Shared.Acad.Responses
{
    /// <summary>
    /// A downloaded AutoCAD block (or palette): its file name and bytes.
    /// </summary>
    public class DownloadAcadBlockResponse
    {
        public string Filename { get; set; }

        public byte[] FileBytes { get; set; }
    }
}
