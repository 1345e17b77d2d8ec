namespace TELBEZO.Hive.Cms.Properties
{
    /// <summary>
    /// The program's built-in images, as PNG bytes in the form the resource designer gives them.
    /// </summary>
    internal static class Images
    {
        /// <summary>
        /// The preview of a new AutoCAD command macro until the user picks one: a 64 x 64 command-line sign ("&gt;_").
        /// </summary>
        internal static byte[] HiveAcad_CommandMacroDefaultImage => System.Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAEAAAABACAIAAAAlC+aJAAAAwklEQVR42u3a4QGAIAhEYcdp/8kcoX8NAAh39pigr1KOcj3mtS4B" +
            "bMMCAAAAAAAAAAAA8CfAl2DtASKGFEDBEFkDUobgItYxxHchEUNqG1UwZPvAuKGgkc0aajrxoKEsSkwZKrPQiKE4zPUb6tNos+FI" +
            "nO40nJoH7AFtkwNP4L414L0LefcB707snYW806j3POA9kXnPxN5fJWJXHzhDcAQQvvcSgMybIwdILvphwNYofjEBAAAAAAAAAADc" +
            "AuD0+li9NRptE48H3HUAAAAASUVORK5CYII=");
    }
}
