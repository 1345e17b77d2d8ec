namespace TELBEZO.Hive.Cms.Shared.Services
{
    /// <summary>
    /// An image the program shows by where it comes from (a file path or an address), e.g. the picture of a
    /// review's author. (In this namespace, which the review view models import, so that it does not clash
    /// with System.Drawing.Image where the models are imported.)
    /// </summary>
    public class Image
    {
        public string OriginalSource { get; set; }
    }
}
