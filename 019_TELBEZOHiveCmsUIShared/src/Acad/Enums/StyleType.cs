using System.ComponentModel;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Enums
{
    /// <summary>
    /// Description attributes give the display text; the member names themselves are not shown to
    /// users.
    /// </summary>
    public enum StyleType
    {
        [Description("Style")]
        Object,

        [Description("Label Style")]
        Label,

        [Description("Table Style")]
        Table,

        [Description("Band Style")]
        Band,

        // The names the Civil 3D style builder gives the same kinds (described alike, as either name may be read).
        [Description("Style")]
        BaseStyle = Object,

        [Description("Label Style")]
        LabelStyle = Label,

        [Description("Table Style")]
        TableStyle = Table,

        [Description("Band Style")]
        ProfileViewBandStyle = Band,
    }
}
