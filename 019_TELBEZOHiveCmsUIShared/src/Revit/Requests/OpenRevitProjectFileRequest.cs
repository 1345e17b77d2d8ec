/*
 * Describes how to open a Revit model file: its path and whether it opens unchanged, detached from
 * central with worksets kept or discarded, or as a new local copy of a central model. FilePath and
 * ModelFilePath read and write the same field. The full constructor sets the path and every open
 * option, but leaves DisplayName and IsRFA at their defaults.
 */
namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Requests
{
    public class OpenRevitProjectFileRequest
    {
        public string ModelFilePath { get; set; }

        /// <summary>
        /// The same as <see cref="ModelFilePath"/>.
        /// </summary>
        public string FilePath
        {
            get => ModelFilePath;
            set => ModelFilePath = value;
        }

        public string DisplayName { get; set; }

        /// <summary>
        /// The file is a family (.rfa), not a project.
        /// </summary>
        public bool IsRFA { get; set; }

        public bool OpenFileAsIs { get; set; }
        public bool DetachFromCentral { get; set; }
        public bool DetachFromCentralPreserveWorksets { get; set; }
        public bool DetachFromCentralDiscardWorksets { get; set; }
        public bool CreateNewLocalFileFromCentral { get; set; }
        public string CentralModelFilePath { get; set; }


        /// <summary>
        /// Every flag starts false and every string null until set by property.
        /// </summary>
        public OpenRevitProjectFileRequest()
        {  }


        /// <summary>
        /// newLocalFileFromCentral fills CreateNewLocalFileFromCentral, and each flag is stored
        /// exactly as passed.
        /// </summary>
        public OpenRevitProjectFileRequest(string modelFilePath, bool openFileAsIs, bool detachFromCentral, bool detachFromCentralPreserveWorksets, 
                                           bool detachFromCentralDiscardWorksets, bool newLocalFileFromCentral, string centralModelFilePath)
        {
            ModelFilePath = modelFilePath;

            OpenFileAsIs = openFileAsIs;
            DetachFromCentral = detachFromCentral;
            DetachFromCentralPreserveWorksets = detachFromCentralPreserveWorksets;
            DetachFromCentralDiscardWorksets = detachFromCentralDiscardWorksets;
            CreateNewLocalFileFromCentral = newLocalFileFromCentral;
            CentralModelFilePath = centralModelFilePath;
        }
    }
}
