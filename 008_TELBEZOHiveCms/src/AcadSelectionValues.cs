namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// AutoCAD colour indexes the editors show specially: ByBlock (0), ByLayer (256), and Varies,
    /// which stands for a selection whose items have different colours.
    /// </summary>
    public enum AcadColors
    {
        Varies = -1,
        ByBlock = 0,
        ByLayer = 256
    }

    /// <summary>
    /// The value of a property over a selection of several items: Varies when the items differ.
    /// </summary>
    public enum AcadForSelection
    {
        Varies = -1
    }
}
