namespace TELBEZO.Util.CommonDialogs
{
    /// <summary>
    /// The kinds of support a program asks for.
    /// </summary>
    public enum TELBEZOSupportType
    {
        Hivelab
    }
}
