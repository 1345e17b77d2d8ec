using System;
using System.Collections.Generic;
using System.Linq;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Revit.Enums;
using TELBEZO.Hive.Cms.Shared.Revit.Models;

namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Models
{
    /// <summary>
    ///     Represents a family loaded into a Revit family or project document.
    /// </summary>
    public class RevitFamilyData : RevitContentData
    {
        /// <summary>
        ///     File bytes of the type catalog
        /// </summary>
        public byte[] TypeCatalogFileBytes { get; set; }

        /// <summary>
        ///     General message
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        ///     Host-context of the family.
        /// </summary>
        public RevitFamilyHostType RevitFamilyHostType { get; set; }

        /// <summary>
        ///     Collection of family type data within the family data.
        /// </summary>
        public List<RevitFamilyTypeData> RevitFamilyTypes { get; }

        /// <summary>
        ///     The model the dashboard had current when the family was uploaded.
        /// </summary>
        public string DashboardCurrentModel { get; set; }

        /// <summary>
        ///     All the models of the dashboard when the family was uploaded.
        /// </summary>
        public List<string> DashboardAllModels { get; set; }

        /// <summary>
        ///     The family's types with all their parameters, including shared parameters outside the
        ///     shared parameter file's groups (see <see cref="RevitParameter.ParameterState"/>).
        /// </summary>
        public List<RevitFamilyType> AllUnknowns { get; }

        /// <summary>
        ///     Default constructor for RevitFamilyData class.
        /// </summary>
        public RevitFamilyData()
        {
            // The type list is get-only, so a constructor is the only place it can be created.
            // Every constructor must create it, or callers adding types would hit a null list.
            RevitFamilyTypes = new List<RevitFamilyTypeData>();
            AllUnknowns = new List<RevitFamilyType>();
        }

        /// <summary>
        ///     Constructor for RevitFamilyData class.
        /// </summary>
        /// <param name="name">Name of the family.</param>
        /// <param name="filePath">Local file path to the family.</param>
        /// <param name="fileSizeInBytes">File size of the family in bytes.</param>
        /// <param name="fileCreatedAt">File creation date of the local family.</param>
        /// <param name="fileModifiedAt">File modification date of the local family.</param>
        /// <param name="fileBytes">File bytes of the local family.</param>
        /// <param name="previewImageBytes">Preview image of the family represented in bytes.</param>
        /// <param name="revitCategoryId">Revit category id of the family.</param>
        /// <param name="revitFamilyHostType">Host-context of the family.</param>
        /// <param name="displayUnit">Display unit to use when presenting this family to the user. Used to display parameter values stored in a custom display unit that is different from the original.</param>
        /// <param name="revitVersion">Revit version the data was extracted from.</param>
        /// <param name="typeCatalogFileBytes">File bytes of the type catalog</param>
        public RevitFamilyData(string name, string filePath, long fileSizeInBytes, DateTime fileCreatedAt,
                               DateTime fileModifiedAt, byte[] fileBytes, byte[] previewImageBytes, int revitCategoryId,
                               RevitFamilyHostType revitFamilyHostType, DisplayUnit displayUnit, int revitVersion,
                               byte[] typeCatalogFileBytes)
            : base(name, filePath, fileSizeInBytes, fileCreatedAt, fileModifiedAt, fileBytes, previewImageBytes,
                   displayUnit, revitVersion, revitCategoryId)
        {
            // The base constructor does not create this list, so this overload has to create it
            // too. TypeCatalogFileBytes may be null when the family has no type catalog, because
            // nothing here checks it.
            RevitFamilyTypes    = new List<RevitFamilyTypeData>();
            AllUnknowns         = new List<RevitFamilyType>();
            TypeCatalogFileBytes = typeCatalogFileBytes;
            // The host type is stored only here. The base constructor receives every other
            // argument except the type catalog bytes.
            RevitFamilyHostType  = revitFamilyHostType;
        }
    }
}
