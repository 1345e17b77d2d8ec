namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// The name under which the upload of file items (<see cref="ContentUploader"/>) reports where a
    /// failure happened ("Location: UploadManager"). It has no members.
    /// </summary>
    internal static class UploadManager
    {
    }
}
