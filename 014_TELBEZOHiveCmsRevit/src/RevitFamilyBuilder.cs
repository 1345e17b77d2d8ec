/*
 * Reads a Revit family or project file from disk and packs its metadata, raw bytes, preview image,
 * type catalog and per-type parameter values into a RevitFamilyData. GetDataFromFamilyFile
 * validates the request, opens the document through the Revit application and then calls the
 * private helpers in this order: preview image, file version, category, host type, display units,
 * catalog bytes and finally the family types. Type parameters come from one of two sources: the
 * attached type catalog, converted into a ParamValuesForAllTypesDS with placeholder metadata, or
 * the family document itself. Static App flags are set around the open so Revit notifications are
 * collected, and they are reset in a finally block that also closes the document if this call was
 * the one that opened it.
 */
namespace TELBEZO.Hive.Cms.Revit
{
    using TELBEZO.Hive.Cms.Revit.Extensions;
    using TELBEZO.Hive.Cms.Shared.Exceptions;
    using TELBEZO.Hive.Cms.Shared.Models;
    using TELBEZO.Hive.Cms.Shared.Revit.Enums;
    using TELBEZO.Hive.Cms.Shared.Utils;
    using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
    using TELBEZO.Hive.Cms.UI.Shared.Revit.Requests;
    using TELBEZO.Revit.FamilyPreviewGenerator;
    using TELBEZO.Revit.FamilyPreviewGeneratorData;
    using TELBEZO.Revit.FamilyUtils;
    using TELBEZO.Revit.FamilyUtilsData;
    using TELBEZO.Revit.FileReader;
    using TELBEZO.Revit.TypeCatalogData;
    using TELBEZO.Revit.TypeCatalogDAL;
    using System;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using BuiltInParameterGroup = Autodesk.Revit.DB.BuiltInParameterGroup;
    using Document = Autodesk.Revit.DB.Document;
    using StorageType = Autodesk.Revit.DB.StorageType;

    /// <summary>
    /// Keeps no state of its own beyond the three readonly references, so calls are independent of
    /// each other except through the static App flags they set and reset.
    /// </summary>
    internal class RevitFamilyBuilder
    {
        private readonly Autodesk.Revit.UI.UIApplication revitUIApp;
        private readonly Autodesk.Revit.ApplicationServices.Application revitApplication;
        private readonly RevitFileReadingFunctions fileReader;

        public RevitFamilyBuilder(Autodesk.Revit.UI.UIApplication revitApplication, RevitFileReadingFunctions fileReader)
        {
            this.revitUIApp = revitApplication ?? throw new ArgumentNullException(nameof(revitApplication));
            // This runs only after the null check on the line above has passed, so dereferencing
            // the UI application here cannot fail; the underlying Application is used to open
            // documents and to list the documents already open.
            this.revitApplication = revitApplication.Application;
            this.fileReader = fileReader ?? throw new ArgumentNullException(nameof(fileReader));
        }

        /// <summary>
        /// Throws ArgumentNullException for a null request or a blank path, FileNotFoundException
        /// for a missing file, HiveCmsException when the file is listed in the shared parameters
        /// file, and ArgumentException for any content type other than RVT or RFA.
        /// </summary>
        internal RevitFamilyData GetDataFromFamilyFile(ProcessRevitFamilyRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            string familyFilePath = request.FilePath;

            if (string.IsNullOrWhiteSpace(familyFilePath))
            {
                throw new ArgumentNullException(nameof(familyFilePath));
            }

            if (!File.Exists(familyFilePath))
            {
                throw new FileNotFoundException("Family file not found.", familyFilePath);
            }

            // Only RVT and RFA enter the switch body, and that body always ends in a return or a
            // throw; every other content type falls through to the ArgumentException at the end of
            // the method.
            ContentType contentType = FileUtils.GetContentType(familyFilePath);
            switch (contentType)
            {
                case ContentType.RVT:
                case ContentType.RFA:
                    // This check runs before the document is opened, so a rejected file never gets
                    // loaded into Revit.
                    if (DocumentUtils.IsFamilyInSharedParamsFile(request.FilePath, this.fileReader))
                    {
                        throw new HiveCmsException("Family file is in the Shared Params File! Can not upload any files that are in the Shared Params File! File: " + request.FilePath + ". Returning.");
                    }

                    RevitFamilyData revitFamilyData = null;
                    // The bytes are read before Revit opens the file, so they reflect the file
                    // exactly as it is stored on disk.
                    byte[] familyFileBytes = File.ReadAllBytes(familyFilePath);
                    // This must be checked before OpenDocumentFile is called, because once the
                    // file is open its path appears in Documents and the check would always return
                    // false.
                    bool needToCloseFamily = IsFamilyFileBeingOpenedForTheFirstTime(familyFilePath);  // Did I have to open the Family in order to get its data?
                    Document document = null;
                    // Simplified Add-In App Events
                    App.IsAddInEvent = true;
                    // App holds this state statically, so it is reset here for the current call;
                    // clearing RevitNotifications means Message and the error text only report
                    // notifications raised while this family is being processed.
                    App.ShowRevitNotificationsDialog = false;
                    App.RevitNotifications.Clear();
                    try
                    {
                        document = this.revitApplication.OpenDocumentFile(familyFilePath);
                        // Preview problems do not abort the upload, because
                        // GenerateOrGetPreviewImage returns null instead of throwing.
                        byte[] previewImageBytes = GenerateOrGetPreviewImage(document, request.GeneratePreviewImage, request.PreviewGeneratorSettings);
                        // The version is read from the file through fileReader, not from the
                        // opened Document.
                        int hostingID = DocumentUtils.GetRevitFileVersion(familyFilePath, this.fileReader);
                        TypeCatalogFunctions typeCatalogFunctions = new TypeCatalogFunctions("TELBEZO.CMSCommunication.AddIn.RevitFamilyBuilder.GetDataFromFamilyFile.TypeCatalog", document);

                        // Constructor arguments are positional, so their order must match
                        // RevitFamilyData. GetRevitCatrgoyIDInDocument throws HiveCmsException
                        // when the family category is missing, and that exception reaches the
                        // catch block below.
                        revitFamilyData = new RevitFamilyData(
                            Path.GetFileName(familyFilePath),
                            familyFilePath,
                            FileUtils.GetFileSizeInBytes(familyFilePath),
                            FileUtils.GetCreatedDateUtc(familyFilePath),
                            FileUtils.GetLastModifiedDateUtc(familyFilePath),
                            familyFileBytes,
                            previewImageBytes,
                            GetRevitCatrgoyIDInDocument(document),
                            GetFamilyHostType(document),
                            document.GetDisplayUnits(),
                            hostingID,
                            GetTypeCatalogBytes(document, typeCatalogFunctions));

                        // Types and parameters are added after construction by appending to
                        // revitFamilyData.RevitFamilyTypes.
                        AddFamilyTypesWithInstanceAndTypeParameters(revitFamilyData, document, typeCatalogFunctions);

                        if (App.RevitNotifications.Count > 0)
                        {
                            // With one notification "A" the message reads "Revit Message: A"; with
                            // two notifications "A" and "B" it reads "Revit Message(s): A; B".
                            revitFamilyData.Message = App.RevitNotifications.Count == 1 ?
                                "Revit Message: " + App.RevitNotifications.FirstOrDefault() :
                                "Revit Message(s): " + string.Join("; ", App.RevitNotifications);
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                        // The flag was set to false just before the try, so this branch runs only
                        // if something sets it to true during processing. In that case the
                        // exception is replaced by a HiveCmsException that carries the
                        // notifications. Otherwise the bare throw rethrows the original exception
                        // with its stack trace intact.
                        if (App.ShowRevitNotificationsDialog)
                        {
                            string revitNotifications = string.Empty;
                            if (App.RevitNotifications.Count > 0)
                            {
                                revitNotifications = "Revit Message(s): " + string.Join("; ", App.RevitNotifications);
                            }

                            throw new HiveCmsException("An error occured during the publish process. " + revitNotifications);
                        }

                        throw;
                    }
                    finally
                    {
                        // Runs on both success and failure, so the static flags never stay set
                        // after this call returns.
                        App.IsAddInEvent = false;
                        App.ShowRevitNotificationsDialog = false;

                        // A family the user already had open stays open. Close(false) discards any
                        // changes, and exceptions from Close are swallowed so they cannot replace
                        // the result or the exception that is already propagating.
                        if (needToCloseFamily)
                        {
                            try
                            {
                                document.Close(false);
                            }
                            catch
                            { }
                        }
                    }

                    // Reached only when the try block completed, because every failure path above
                    // leaves the method by throwing.
                    return revitFamilyData;
            }

            throw new ArgumentException("Not a Revit Family File. File: " + familyFilePath);
        }

        /// <summary>
        /// Matches each open document's PathName against the path, ignoring case. A document whose
        /// PathName throws is skipped. Returns true only when no open document matches.
        /// </summary>
        private bool IsFamilyFileBeingOpenedForTheFirstTime(string filePath)
        {
            foreach (Document doc in this.revitApplication.Documents)
            {
                try
                {
                    if (doc.PathName.Equals(filePath, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return false;
                    }
                }
                catch { }
            }

            return true;
        }

        /// <summary>
        /// When generateImage is false, the preview image stored in the file is read through
        /// fileReader. Otherwise the optional XML settings are parsed and the first Category row
        /// matching both this category and this host type is looked up. If its AppearanceSettings
        /// row has DisableView set, the stored image is used instead. A rendering failure falls
        /// back to the stored image, and any other failure returns null.
        /// </summary>
        private byte[] GenerateOrGetPreviewImage(Document doc, bool generateImage, string previewGeneratorSettings)
        {
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            byte[] previewImageBytes;
            try
            {
                if (!generateImage)
                {
                    this.fileReader.GetPreviewImage(doc.PathName, out previewImageBytes);
                    return previewImageBytes;
                }

                int catId = GetRevitCatrgoyIDInDocument(doc);
                int hostId = GetFamilyHostTypeID(doc);

                FamilyPreviewGeneratorDS ds = new FamilyPreviewGeneratorDS();
                if (!string.IsNullOrWhiteSpace(previewGeneratorSettings))
                {
                    StringReader sr = new StringReader(previewGeneratorSettings);
                    // Prohibiting DTDs and setting a null resolver stops the settings XML from
                    // loading external resources. AcceptChanges then marks the loaded rows as
                    // unchanged.
                    ds.ReadXml(XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
                    ds.AcceptChanges();
                }

                // If the settings string is blank, the DataSet stays empty, this list is empty,
                // and a preview is generated with the empty settings.
                var categoryList = ds.Category.Where(x => (x.ParentCategoryID == catId) && (x.HostingID == hostId)).ToList();
                if (categoryList != null && categoryList.Count > 0)
                {
                    // When several rows match, only the first one's SettingsID is used. Guid.Empty
                    // means no appearance settings are linked, so generation goes ahead.
                    var guid = categoryList[0].SettingsID;
                    if (!guid.Equals(Guid.Empty))
                    {
                        // SingleOrDefault throws if two appearance rows share the same ID; the
                        // outer catch turns that into a null image.
                        var appearanceRow = ds.AppearanceSettings.Where(a => a.ID == guid).SingleOrDefault();
                        if ((appearanceRow != null) && appearanceRow.DisableView)
                        {
                            generateImage = false;
                        }
                    }
                }

                if (generateImage)
                {
                    FamilyPreviewGenerator previewImageGenerator = new FamilyPreviewGenerator("TELBEZO.CMSCommunication.AddIn.RevitFamilyBuilder.GetDataFromFamilyFile.FamilyPreviewGenerator", this.revitUIApp);
                    try
                    {
                        var bmpSource = previewImageGenerator.ProcessFamilyPreviewWithImage(doc, ds, doc.PathName, false, 150);
                        // Any failure while rendering or converting the bitmap is caught just
                        // below and falls back to the image stored in the file.
                        return ImageUtils.ConvertToBytes(bmpSource);
                    }
                    catch
                    {
                        // Try to retrieve Revit Family Preview Image with old method.
                        this.fileReader.GetPreviewImage(doc.PathName, out byte[] previewImageBytes2);
                        return previewImageBytes2;
                    }
                }
                else
                {
                    // Try to retrieve Revit Family Preview Image with old method.
                    this.fileReader.GetPreviewImage(doc.PathName, out byte[] previewImageBytes3);
                    return previewImageBytes3;
                }
            }
            catch
            {
                // The outer catch also covers the fallback reads, so a preview that cannot be
                // obtained at all becomes null rather than an error.
                return null;
            }
        }

        /// <summary>
        /// Returned as an int so it can be compared with the HostingID column of the preview
        /// settings rows.
        /// </summary>
        private int GetFamilyHostTypeID(Document doc)
        {
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            return (int)(new FamilyFunctions("TELBEZO.CMSCommunication.AddIn.RevitFamilyBuilder.GetDataFromFamilyFile.FamilyFunctions", doc).GetHostType(doc));
        }

        private RevitFamilyHostType GetFamilyHostType(Document doc)
        {
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            FamilyHostTypes hostType = new FamilyFunctions("TELBEZO.CMSCommunication.AddIn.RevitFamilyBuilder.GetDataFromFamilyFile.FamilyFunctions", doc).GetHostType(doc);
            // Unknown is mapped explicitly. Every other value is converted by its numeric value,
            // so FamilyHostTypes and RevitFamilyHostType must keep matching numbers.
            if (hostType == FamilyHostTypes.Unknown)
            {
                return RevitFamilyHostType.Unknown;
            }

            return (RevitFamilyHostType)hostType;
        }

        /// <summary>
        /// Throws HiveCmsException when OwnerFamily or its FamilyCategory is null; otherwise the
        /// category ElementId is converted to an int through the ConvertedValueAsInt extension.
        /// </summary>
        private int GetRevitCatrgoyIDInDocument(Document doc)
        {
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            if (doc.OwnerFamily?.FamilyCategory == null)
            {
                throw new HiveCmsException("Can not find OwnerFamily.FamilyCategory for family: " + doc.PathName);
            }

            return doc.OwnerFamily.FamilyCategory.Id.ConvertedValueAsInt();
        }

        /// <summary>
        /// Returns null when the document has no type catalog or the catalog file name is blank;
        /// otherwise returns the catalog file's raw bytes as read from disk.
        /// </summary>
        private byte[] GetTypeCatalogBytes(Document doc, TypeCatalogFunctions typeCatalogFunctions)
        {
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            if (typeCatalogFunctions == null)
            {
                throw new ArgumentNullException(nameof(typeCatalogFunctions));
            }

            if (!typeCatalogFunctions.TypeCatalogFileExists(doc))
            {
                return null;
            }

            string typeCatalogFileName = typeCatalogFunctions.GetTypeCatalogFileName(doc);
            if (!string.IsNullOrWhiteSpace(typeCatalogFileName))
            {
                return File.ReadAllBytes(typeCatalogFileName);
            }

            return null;
        }

        /// <summary>
        /// Each type row becomes a RevitFamilyTypeData in DataSet order, and parameter rows that
        /// convert to null are left out of that type's Parameters.
        /// </summary>
        private void AddFamilyTypesWithInstanceAndTypeParameters(RevitFamilyData revitFamilyData, Document document, TypeCatalogFunctions typeCatalogFunctions)
        {
            if (revitFamilyData == null)
            {
                throw new ArgumentNullException(nameof(revitFamilyData));
            }

            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            if (typeCatalogFunctions == null)
            {
                throw new ArgumentNullException(nameof(typeCatalogFunctions));
            }

            var paramValuesForAllTypesDS = GetParamValuesForAllTypesDS(document, typeCatalogFunctions);
            foreach (ParamValuesForAllTypesDS.TypeRow typeRow in paramValuesForAllTypesDS.Type)
            {
                var revitFamilyTypeData = new RevitFamilyTypeData(typeRow.TypeName);
                foreach (var parameterRow in typeRow.GetParameterRows())
                {
                    var revitParameterData = GetRevitParameterData(parameterRow);
                    if (revitParameterData != null)
                    {
                        revitFamilyTypeData.Parameters.Add(revitParameterData);
                    }
                }

                revitFamilyData.RevitFamilyTypes.Add(revitFamilyTypeData);
            }
        }

        /// <summary>
        /// A null row gives null. Optional columns are copied only when they are not DBNull, so
        /// unset values keep the defaults of RevitParameterData.
        /// </summary>
        private RevitParameterData GetRevitParameterData(ParamValuesForAllTypesDS.ParameterRow parameterRow)
        {
            if (parameterRow == null)
            {
                return null;
            }

            string valueAsString = null;
            // Typed DataSet accessors throw StrongTypingException when a column holds DBNull,
            // which is why each optional column is tested with its Is...Null method before it is
            // read.
            if (!parameterRow.IsValueAsStringNull())
            {
                valueAsString = parameterRow.ValueAsString;
            }

            var parameterData = new RevitParameterData(
                parameterRow.ParameterName,
                parameterRow.IsInstance,
                parameterRow.IsReadOnly,
                parameterRow.ParameterTypeID,
                parameterRow.GroupID,
                parameterRow.StorageTypeID,
                valueAsString);

            if (!parameterRow.IsDisplayUnitTypeIDNull())
            {
                parameterData.DisplayUnitTypeId = parameterRow.DisplayUnitTypeID;
            }

            if (!parameterRow.IsUnitTypeIdVersionlessNull())
            {
                parameterData.UnitTypeIdVersionless = parameterRow.UnitTypeIdVersionless;
            }

            if (!parameterRow.IsSharedParameterGUIDNull() && !string.IsNullOrWhiteSpace(parameterRow.SharedParameterGUID))
            {
                // Guid.Parse throws FormatException for a non-blank string that is not a GUID, and
                // that exception propagates up to GetDataFromFamilyFile.
                parameterData.SharedParameterGuid = Guid.Parse(parameterRow.SharedParameterGUID);
            }

            if (!parameterRow.IsValueInSystemUnitsNull())
            {
                parameterData.ValueInSystemUnit = parameterRow.ValueInSystemUnits;
            }

            return parameterData;
        }

        /// <summary>
        /// Chooses the source of the per-type parameter values: the attached type catalog if there
        /// is one, otherwise the parameters stored in the family document.
        /// </summary>
        private ParamValuesForAllTypesDS GetParamValuesForAllTypesDS(Document document, TypeCatalogFunctions typeCatalogFunctions)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            if (typeCatalogFunctions == null)
            {
                throw new ArgumentNullException(nameof(typeCatalogFunctions));
            }

            // We have to distinguish whether the family file has a Type Catalog file
            // because Revit gets into a weird state after TypeCatalogFunctions.LoadTypeCatalog()
            // is called on a Family that doesn't have a Type Catalog file assigned to it.
            if (typeCatalogFunctions.TypeCatalogFileExists(document))
            {
                return GetFamilyParamsFromTypeCatalogDS(document, typeCatalogFunctions);
            }

            return GetFamilyParamsFromFamilyDoc(document);
        }

        /// <summary>
        /// Repeats the existence check and returns null when no catalog is present; otherwise it
        /// loads the catalog and converts it.
        /// </summary>
        private ParamValuesForAllTypesDS GetFamilyParamsFromTypeCatalogDS(Document document, TypeCatalogFunctions typeCatalogFunctions)
        {
            ParamValuesForAllTypesDS paramValuesForAllTypesDS = null;
            if (typeCatalogFunctions.TypeCatalogFileExists(document))
            {
                TypeCatalogDS typeCatalogDS = GetTypeDataForFamilyWithTypeCatalog(document);
                paramValuesForAllTypesDS = ConvertTypeCatalogDSToParamValuesForAllTypesDS(typeCatalogDS);
            }

            return paramValuesForAllTypesDS;
        }

        private TypeCatalogDS GetTypeDataForFamilyWithTypeCatalog(Document document)
        {
            TypeCatalogDALFunctions typeCatalogDALFunctions = new TypeCatalogDALFunctions("TELBEZO.CMSCommunication.AddIn.GetDataFromFamilyFile.GetTypeDataForFamilyWithTypeCatalog.TypeCatalogDALFunctions", document, this.revitApplication);
            TypeCatalogReadingOptions options = new TypeCatalogReadingOptions()
            {
                ValidateAgainstFamilyFile = false,
                AutoIncrementDuplicateTypeNames = false,
                SkipDuplicateTypeNamesThatAreNotAutoincremented = true,
            };

            // The options set above are passed to LoadTypeCatalogData, and the inline note in the
            // conversion below depends on the parameter names this load returns.
            var typeCatalogDS = typeCatalogDALFunctions.LoadTypeCatalogData(document, options);
            return typeCatalogDS;
        }

        /// <summary>
        /// A null catalog gives null, and catalog types with blank names are skipped entirely. Each
        /// catalog value becomes a parameter row that carries only the definition name and the
        /// values; every other column gets a fixed placeholder, such as
        /// BuiltInParameterGroup.INVALID and StorageType.None.
        /// </summary>
        private ParamValuesForAllTypesDS ConvertTypeCatalogDSToParamValuesForAllTypesDS(TypeCatalogDS typeCatalogDS)
        {
            if (typeCatalogDS == null)
            {
                return null;
            }

            ParamValuesForAllTypesDS paramValuesForAllTypesDS = new ParamValuesForAllTypesDS();
            int errorCountCannotAddParameter = 0;
            foreach (TypeCatalogDS.FamilyTypeRow typeRow in typeCatalogDS.FamilyType)
            {
                if (!string.IsNullOrWhiteSpace(typeRow.TypeName))
                {
                    var paramValuesForTypeRow = paramValuesForAllTypesDS.Type.AddTypeRow(typeRow.TypeName);
                    foreach (var paramRow in typeRow.GetParameterValueRows())
                    {
                        var parameterRow = paramValuesForAllTypesDS.Parameter.AddParameterRow(
                            paramValuesForTypeRow,
                            paramRow.ParameterDefinitionRow.Name, // This is OK because we loaded the TypeCatalog by ignoring family file parameters by using the TypeCatalogDALFunctions.LoadTypeCatalogData. If it picks up family file parameters it will add the righ parameter name (ignoring the one from the TypeCatalog by name).
                            (int)BuiltInParameterGroup.INVALID,
                            BuiltInParameterGroup.INVALID.ToString(),
                            BuiltInParameterGroup.INVALID.ToString(),
                            (int)StorageType.None,
                            "Unknown Family Param Compound Structure",
                            0,
                            StorageType.None.ToString(),
                            false,
                            false,
                            string.Empty,
                            string.Empty,
                            0,
                            false,
                            false,
                            -1,
                            string.Empty,
                            string.Empty,
                            true,
                            false,
                            false,
                            -1,
                            string.Empty,
                            string.Empty,
                            string.Empty,
                            string.Empty,
                            string.Empty,
                            string.Empty,
                            string.Empty);
                        if (parameterRow == null)
                        {
                            errorCountCannotAddParameter++;
                        }

                        // AsDouble is stored as ValueInSystemUnits and AsValueString as
                        // ValueAsString. A missing value is explicitly set to DBNull, so
                        // GetRevitParameterData leaves the matching property unset.
                        if (!paramRow.IsAsDoubleNull())
                        {
                            parameterRow.ValueInSystemUnits = paramRow.AsDouble;
                        }
                        else
                        {
                            parameterRow.SetValueInSystemUnitsNull();
                        }

                        if (!paramRow.IsAsValueStringNull())
                        {
                            parameterRow.ValueAsString = paramRow.AsValueString;
                        }
                        else
                        {
                            parameterRow.SetValueAsStringNull();
                        }
                    }
                }
            }

            return paramValuesForAllTypesDS;
        }

        /// <summary>
        /// Reads every type's parameter values through ParameterFunctions. If no types come back, a
        /// single parameterless type named after the file is added; for example "Door.rfa" yields a
        /// type named "Door".
        /// </summary>
        private ParamValuesForAllTypesDS GetFamilyParamsFromFamilyDoc(Document document)
        {
            ParameterFunctions parameterFns = new ParameterFunctions("TELBEZO.CMSCommunication.AddIn.GetDataFromFamilyFile.GetParamValuesForAllTypes.ParameterFunctions", document);
            ParamValuesForAllTypesDS allParms = parameterFns.GetAllParamValuesForAllTypes(document, null, true, false);
            if (allParms.Type.Count == 0)
            {
                // This will prevent an error where there are no type names so the Manager can't display the parameters.
                // For families without Types, Revit adds one Type with the same name as the Family.
                string defaultFamilyName = Path.GetFileNameWithoutExtension(document.PathName);
                allParms.Type.AddTypeRow(defaultFamilyName);
                // Commits the added row so it is reported as unchanged, like the rows that were
                // already loaded.
                allParms.AcceptChanges();
            }

            return allParms;
        }
    }
}
