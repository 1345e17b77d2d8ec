using System;
using Newtonsoft.Json;

namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Requests
{
    /// <summary>
    /// Places a sheet (floor plan) and/or an element type from a project-element file into the active document.
    /// Guid.Empty stands for the part that was not chosen.
    /// </summary>
    public class PlaceRevitFloorPlanRequest
    {
        public PlaceRevitFloorPlanRequest()
        {
        }

        public PlaceRevitFloorPlanRequest(string filePath, bool reload, Guid sheetUniqueId, int productVersion)
            : this(filePath, reload, sheetUniqueId, productVersion, Guid.Empty, false)
        {
        }

        public PlaceRevitFloorPlanRequest(string filePath, bool reload, Guid sheetUniqueId, int productVersion, Guid elementTypeId, bool changeType)
        {
            FilePath = filePath;
            Reload = reload;
            SheetUniqueId = sheetUniqueId;
            ProductVersion = productVersion;
            ElementTypeId = elementTypeId;
            ChangeType = changeType;
        }

        public string MessageType => nameof(PlaceRevitFloorPlanRequest);

        public string FilePath { get; set; }

        public bool Reload { get; set; }

        public Guid SheetUniqueId { get; set; }

        public int ProductVersion { get; set; }

        public Guid ElementTypeId { get; set; }

        /// <summary>
        /// Whether the placed element takes the chosen type.
        /// </summary>
        public bool ChangeType { get; set; }

        public string ToJson() => JsonConvert.SerializeObject(this);
    }
}
