namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// A tool palette catalog (.atc) to install: where its file goes.
    /// </summary>
    public class AcadPaletteCatalog
    {
        /// <summary>
        /// The path and file name of the catalog file; the archive is unpacked into its folder.
        /// </summary>
        public string CatalogPath { get; set; }

        /// <summary>
        /// The same as <see cref="CatalogPath"/>, under the name HIVE CMS uploads it with.
        /// </summary>
        public string CatalogPathAndFilename
        {
            get { return CatalogPath; }
            set { CatalogPath = value; }
        }
    }
}
