/*
 * Uploads a batch of Revit and AutoCAD file items to the Hive CMS server and returns one readable
 * result message per file it handles. The public UploadAsync first reads the organization settings
 * and content processor settings. It then walks the items in order and prepares each one's content
 * according to its type. Revit families receive dashboard model data and have their loose
 * parameters neutralized. AutoCAD items are validated against the category cache, their type
 * properties are converted by the ToAcadComponentProperties overloads and written to the server,
 * and their content properties are built. Each item then goes through the private UploadAsync,
 * which drives the injected upsert builder, and the response type chooses the message;
 * AcadPropAsRevitParam is the shared converter behind every AutoCAD property row.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Acad.Enums;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Hive.Cms.Shared.Responses;
using TELBEZO.Hive.Cms.Shared.Revit.Enums;
using TELBEZO.Hive.Cms.Shared.Revit.Models;
using TELBEZO.Hive.Cms.UI.Shared.Models;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Util.LoggingTools;
using TELBEZO.Revit.DashboardData;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO.Compression;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Cache;
using AcadFileTypeData = TELBEZO.Hive.Cms.UI.Shared.Acad.Models.AcadFileData;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using System.Windows.Media.Imaging;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using System.Threading.Tasks;
using TELBEZO.Revit.FileReader;

using RevitFamilyTypeModels = System.Collections.Generic.IReadOnlyCollection<TELBEZO.Hive.Cms.UI.Shared.Revit.Models.RevitFamilyTypeData>;

namespace TELBEZO.Hive.Cms
{
   /// <summary>
   /// Keeps only readonly references to injected services, so all per-upload state lives in locals
   /// and in the Content objects of the file items passed in, which this class modifies in place
   /// before uploading them.
   /// </summary>
   public class ContentUploader : IContentUploader
   {
      /// <summary>
      /// Supplies the current model name and model collection copied onto Revit families, and the
      /// dialog presenter used after the loop.
      /// </summary>
      private readonly IApplicationState _app;
      /// <summary>
      /// Used for the two settings reads at the start of the batch and for the direct write of
      /// AutoCAD type properties, which happens before that item's upload.
      /// </summary>
      private readonly IHiveCmsClient _hiveCmsClient;
      /// <summary>
      /// The same builder instance is handed to the private UploadAsync for every file item in the
      /// batch.
      /// </summary>
      private readonly IUpsertContentBuilder _upsertContentBuilder;
      private readonly IRevitCategoryCache _revitCategoryCache;
      /// <summary>
      /// Looked up first by category name and then by type id, so an AutoCAD item is rejected
      /// before anything about it is written to the server.
      /// </summary>
      private readonly IAcadCategoryCache _acadCategoryCache;
      /// <summary>
      /// Provides the Revit preview generator setting, the hub file size used for Revit analytics,
      /// and shared constants such as storage unit types and the preview marker.
      /// </summary>
      private readonly DashboardDS _dashboardDS;
      private readonly RevitFileReadingFunctions _revitFileReader;


      /// <summary>
      /// Stores each dependency as given, with no null checks, so a missing service fails only when
      /// a code path first uses it.
      /// </summary>
      public ContentUploader(
         IApplicationState app,
         IHiveCmsClient hiveCmsClient,
         IUpsertContentBuilder upsertContentBuilder,
         IRevitCategoryCache revitCategoryCache,
         IAcadCategoryCache acadCategoryCache,
         DashboardDS dashboardDS,
         RevitFileReadingFunctions revitFileReader)
      {
         _app = app;
         _hiveCmsClient = hiveCmsClient;
         _upsertContentBuilder = upsertContentBuilder;
         _revitCategoryCache = revitCategoryCache;
         _acadCategoryCache = acadCategoryCache;
         _dashboardDS = dashboardDS;
         _revitFileReader = revitFileReader;
      }


      /// <summary>
      /// Processes file items one at a time and awaits each upload before starting the next, so the
      /// messages come back in the same order as the files. Both settings calls are awaited before
      /// any file is touched. Library and tag ids are projected once and shared by every file. The
      /// organization's preview-generator flag goes to every per-file upload. An unknown content
      /// type throws InvalidOperationException, and an AutoCAD validation failure returns at once.
      /// Either way the messages gathered so far, the remaining files and the event-log dialog are
      /// all skipped.
      /// </summary>
      public async Task<IReadOnlyCollection<string>> UploadAsync(
         IdName organization,
         IReadOnlyCollection<MyLibrary> libraries,
         IReadOnlyCollection<MyTag> tags,
         IReadOnlyCollection<FileItem> fileItems,
         string revisionNote,
         EventLoggingDSFunctions eventLogger,
         ProgressViewModel? progressViewModel,
         DesignApplication.DesignApplication? designApplication,
         bool updateExistingContent)
      {
         // Get the org settings:
         var organizationSettings = await _hiveCmsClient.GetOrganizationSettingsAsync(organization.Id);

         // Should we upload any content?
         bool doUploadContent = ShouldUploadContent(organizationSettings, libraries);

         // Get the content processor settings:
         var contentProcessorSettings = await _hiveCmsClient.GetContentProcessorSettingsAsync();

         #region Libraries and tags
         // Extract data out of libraries parameter:
         var libraryIds = libraries.Select(l => l.Id).ToList();

         // Extract data out of tags parameters:
         var tagIds = tags.Select(t => t.Id).ToList();
         #endregion


         #region Upload files to hive cms server and save success/fail results to list<string> responseMessages:
         // Receives at most one entry per file. A response type with no matching branch adds
         // nothing, so a NoAction response on an AutoCAD item produces no message.
         var responseMessages = new List<string>();

         // Each iteration prepares the item's Content in place, then uploads it, so preparation
         // must finish before the upload call within the same case.
         foreach (var fileItem in fileItems)
         {
            // Only Revit and Acad are handled; any other ContentType reaches the default case and
            // aborts the whole batch with an exception.
            switch (fileItem.Content.ContentType)
            {
               case Shared.Models.ContentType.Revit:
                  // A Revit-typed item whose Content is not RevitFamilyData is skipped silently:
                  // nothing is uploaded and no message is added.
                  if (fileItem.Content is RevitFamilyData revitFamilyData)
                  {
                     #region Revit family - set type properties
                     // Set model before/after from dashboard:
                     revitFamilyData.DashboardCurrentModel = _app.CurrentModel;
                     // A null model collection becomes an empty list, so DashboardAllModels is
                     // never null. ToList takes a snapshot, so later changes to the application's
                     // collection do not affect this upload.
                     revitFamilyData.DashboardAllModels = _app.ModelDataCollection is not null ? _app.ModelDataCollection.ToList() : new List<string>();

                     // Determine if we can generate a preview using the Generate Preview App:
                     string previewGeneratorSettings = _dashboardDS.GetDashboardVar_String(DashboardDS.eVariable.RevitPreviewGenerator);

                     // "None", "PreviewOnly", "PreviewAndFixedBGPreview":
                     if (string.IsNullOrEmpty(previewGeneratorSettings) || previewGeneratorSettings == "None")
                     {
                        // Do nothing
                     }
                     // "PreviewOnly":
                     else if (previewGeneratorSettings == "PreviewOnly")
                     {
                        // Update file data model:
                        fileItem.Content.PathOfPreviewOverride = null;
                     }
                     // "PreviewAndFixedBGPreview":
                     else if (previewGeneratorSettings == "PreviewAndFixedBGPreview")
                     {
                        // Update file data model:
                        fileItem.Content.PathOfPreviewOverride = null;
                     }
                     else
                     {
                        // An unsupported value only shows a modal message box, which blocks until
                        // it is dismissed. The upload still proceeds, and the same raw setting
                        // string is passed on to the per-file upload.
                        MessageBox.Show($"ERROR: The value returned for the Dashboard Variable \"{DashboardDS.eVariable.RevitPreviewGenerator}\" was \"{previewGeneratorSettings}\". Supported values are \"None\", \"PreviewOnly\", and \"PreviewAndFixedBGPreview\".");
                     }

                     // Runs after the branch above whatever the setting was, so every Revit family
                     // is uploaded with PathOfPreviewOverride cleared.
                     fileItem.Content.PathOfPreviewOverride = null;

                     // Changes the parameter objects inside the family data itself, so the new
                     // ParameterType values travel with the Content into the upload below.
                     foreach (var au in revitFamilyData.AllUnknowns)
                     {
                        // AllUnknowns contains type parameters, including shared parms not in folders, which are not uploaded, but can
                        // cross-contanimate other params with the same name. When we locate any such params, remove the tag so they
                        // do not mix with and alter the proper/already-defined standard parameter with the same name.
                        foreach (var p in au.Parameters)
                        {
                           // Only these two states are overwritten. Parameters in any other state
                           // keep their ParameterType.
                           if (p.ParameterState is ParameterState.NoFolder || p.ParameterState is ParameterState.NotInFolder)
                           {
                              // Parameters of these two states get the "NONE" marker in place of
                              // their type, so they cannot be matched with a standard parameter
                              // that has the same name.
                              p.ParameterType = "NONE";
                           }
                        }
                     }
                     #endregion

                     // Save success or failure:
                     var results = await UploadAsync(
                        fileItem: fileItem,
                        organizationId: organization.Id,
                        libraryIds: libraryIds,
                        tagIds: tagIds,
                        revisionNote: revisionNote,
                        uploadContent: doUploadContent,
                        upsertContentBuilder: _upsertContentBuilder,
                        designApplication: designApplication,
                        previewGeneratorSettings: previewGeneratorSettings,
                        generatePreviewImageWithTELBEZOGenerator: organizationSettings.GeneratePreviewImageWithTELBEZOGenerator,
                        updateExistingContent: updateExistingContent);

                     // Only NewContent records an analytics event. An update of existing content
                     // produces the same success message but logs nothing.
                     if (results.ResponseType == ResponseType.NewContent)
                     {
                        // Item1 of the hub size result is cast to long and treated as a byte count
                        // before MediaSize converts it to megabytes.
                        var sizeInUnitData = _dashboardDS.GetHubFileSize(fileItem.Content.LocalPath);
                        var contentSizeInMB = new MediaSize((long)sizeInUnitData.Item1, "bytes").To(MediaSize.SizeType.Megabytes);

                        // The event detail is pipe-delimited as "revit_family_upload|name|size",
                        // so neither the name nor the size may contain a pipe if the detail is
                        // parsed later.
                        eventLogger.LogEvent(Shared.Analytics.EventCategory.FileUpload, Shared.Analytics.EventType.ContentUploaded, $"revit_family_upload|{fileItem.Content.Name}|{contentSizeInMB}");

                        // New content and updated content produce the same message, so callers
                        // cannot tell these two cases apart from the text.
                        responseMessages.Add($"The upload of '{fileItem.Content.FilePath}' was successful.");
                     }
                     else if (results.ResponseType == ResponseType.UpdatedContent)
                     {
                        responseMessages.Add($"The upload of '{fileItem.Content.FilePath}' was successful.");
                     }
                     else if (results.ResponseType == ResponseType.NoResponse)
                     {
                        // NoResponse means the upload did not complete. It is reported as
                        // unfinished rather than as failed.
                        responseMessages.Add($"The attempt to upload '{fileItem.Content.FilePath}' did not complete.");
                     }
                     else if (results.ResponseType == ResponseType.ValidationFailed)
                     {
                        // Puts each validation error on its own line after " - ". For example,
                        // errors "Name missing" and "Bad category" give the header line, then " -
                        // Name missing", then " - Bad category".
                        responseMessages.Add($"Failed to upload '{fileItem.Content.FilePath}' due to the following validation errors:{Environment.NewLine}{string.Join(Environment.NewLine, results.ValidationErrors.Select(s => $" - {s}"))}");
                     }
                     else if (results.ResponseType == ResponseType.UnexpectedFailure)
                     {
                        // Unexpected failures carry no detail in the message; only the file path
                        // is reported.
                        responseMessages.Add($"Failed to upload file '{fileItem.Content.FilePath}' due to an unexpected error.");
                     }
                     else if (results.ResponseType == ResponseType.NoAction)
                     {
                        // Note that this message happens only in the CurrentModel scenario, where only the current model
                        // is checked in the Dashboard.
                        responseMessages.Add("Skipping current unsaved file");
                     }
                  }
                  // Reached both after a handled Revit upload and when the Content was not
                  // RevitFamilyData.
                  break;

               // The braces scope locals such as results and contentSizeInMB to this case, so they
               // do not clash with the Revit case's locals.
               case Shared.Models.ContentType.Acad:
                  {
                     #region Acad shared - set type properties
                     // Get Category:
                     var cachedCategory = _acadCategoryCache.Categories.FirstOrDefault(c => c.Name == fileItem.Content.Category.Name);
                     // The name comparison is an exact, case-sensitive string equality. If the
                     // cache holds duplicate names, the first one wins.
                     if (cachedCategory is null)
                     {
                        // Returning here ends the whole batch, not just this file, and the caller
                        // gets this single message in place of the collected ones.
                        return new[] { $"Failed to upload to AutoCAD: The category '{fileItem.Content.Category.Name}' was not found on the server." };
                     }

                     // Get Type:
                     if (fileItem.Content.Category.SelectedType is null)
                     {
                        // This check has to come before the type lookup below, because that lookup
                        // dereferences SelectedType.
                        return new[] { "Failed to upload to AutoCAD: The category type was not provided." };
                     }

                     // The type is matched by Id rather than by name. The name is used only in the
                     // error text.
                     var cachedCategoryType = cachedCategory.Types.FirstOrDefault(c => c.Id == fileItem.Content.Category.SelectedType.Id);
                     if (cachedCategoryType is null)
                     {
                        return new[] { $"Failed to upload to AutoCAD: The category type '{fileItem.Content.Category.SelectedType.Name}' was not found in category '{fileItem.Content.Category.Name}' on the server." };
                     }

                     // Write the type values to the database:
                     IReadOnlyCollection<AcadFileType> fileTypes;

                     var categoryName = fileItem.Content.Category.Name;

                     // AcadFileTypeData is an alias for the UI-side AcadFileData model. Any other
                     // Content type aborts the batch in the else branch below.
                     if (fileItem.Content is AcadFileTypeData acadFileType)
                     {
                        var data = acadFileType.AcadData;

                        // Only the first non-null insert data is converted, in this order:
                        // assembly, subassembly, block, palette catalog, command macro, C3D style.
                        // The pattern binds each value to a local and tests it for null.
                        if (data.AssemblyInsertData is var assemblyInsertData && assemblyInsertData is not null)
                        {
                           if (assemblyInsertData.CombinedAssemblyProps is null)
                           {
                              // Debug.WriteLine compiles only in debug builds. Conversion
                              // continues anyway, and null combined props yield an empty list.
                              Debug.WriteLine($"{nameof(assemblyInsertData.CombinedAssemblyProps)} was unexpectedly null");
                           }

                           // Each overload turns one kind of insert data into rows tagged with the
                           // AutoCAD category id taken from the data, not from the cached
                           // category.
                           fileTypes = ToAcadComponentProperties(data.CategoryId, assemblyInsertData);
                        }
                        else if (data.SubassemblyInsertData is var subassemblyInsertData && subassemblyInsertData is not null)
                        {
                           fileTypes = ToAcadComponentProperties(data.CategoryId, subassemblyInsertData);
                        }
                        else if (data.BlockInsertData is var blockInsertData && blockInsertData is not null)
                        {
                           fileTypes = ToAcadComponentProperties(data.CategoryId, blockInsertData);
                        }
                        else if (data.PaletteCatalog is var paletteCatalog && paletteCatalog is not null)
                        {
                           fileTypes = ToAcadComponentProperties(data.CategoryId, paletteCatalog);
                        }
                        else if (data.CommandMacroProps is var commandMacroInsertData && commandMacroInsertData is not null)
                        {
                           fileTypes = ToAcadComponentProperties(data.CategoryId, commandMacroInsertData);
                        }
                        else if (data.C3DStyleInsertData is var c3dStyleInsertData && c3dStyleInsertData is not null)
                        {
                           fileTypes = ToAcadComponentProperties(data.CategoryId, c3dStyleInsertData);
                        }
                        else
                        {
                           // Reached when all six insert sources are null. This aborts the batch
                           // just like the category checks above.
                           return new[] {
                              $"Unknown file item `Content` type encountered. Provide a file item `Content` type " +
                              $"from the fourth (integer) return value of the `AcadDesignApplication.FileData(string path, int categoryId, string categoryName, bool useSteam)` function.\nShared project: {nameof(TELBEZO)}.{nameof(Hive)}.{nameof(Cms)}.\nLocation: {nameof(UploadManager)}.\nFile path: {fileItem.FilePath}" };
                        }

                        // Runs before the content upload further down, so these type properties
                        // are already on the server even if that upload later fails or returns
                        // validation errors.
                        await _hiveCmsClient.WriteAcadComponentPropertiesToCTCDBAsync(acadFileType.AcadData.CategoryId, fileTypes);
                     }
                     else
                     {
                        // Reached when Content is not the AutoCAD file data model. The message is
                        // identical to the one above, so the two cases cannot be told apart from
                        // the text.
                        return new[] {
                           $"Unknown file item `Content` type encountered. Provide a file item `Content` type " +
                           $"from the fourth (integer) return value of the `AcadDesignApplication.FileData(string path, int categoryId, string categoryName, bool useSteam)` function.\nShared project: {nameof(TELBEZO)}.{nameof(Hive)}.{nameof(Cms)}.\nLocation: {nameof(UploadManager)}.\nFile path: {fileItem.FilePath}" };
                     }
                     #endregion

                     #region Acad shared/block - set properties
                     // Write file size;
                     double contentSizeInMB;
                     {
                        // Uses the item's own FilePath, not Content.FilePath. FileInfo.Length
                        // throws FileNotFoundException if the file is missing, and that exception
                        // escapes the whole batch.
                        var fileInfo = new FileInfo(fileItem.FilePath);
                        var fileSizeInUnitData = new MediaSize(fileInfo.Length, "bytes");
                        var fileSize = fileSizeInUnitData.To(MediaSize.SizeType.Megabytes);

                        contentSizeInMB = fileSize;
                     }

                     // Write `Preview Image`:
                     if (fileItem.Content.FilePath.EndsWith(".png"))
                     {
                        var bitmapSource = new BitmapImage();
                        // The file is opened with FileShare.None, and the using declaration
                        // disposes the stream when this if block ends.
                        using var stream = File.Open(fileItem.FilePath, FileMode.Open, FileAccess.Read, FileShare.None);
                        stream.Position = 0;
                        bitmapSource.BeginInit();
                        // OnLoad makes EndInit read the whole image at once. Without it, the
                        // bitmap would try to read later from a stream that is already disposed.
                        bitmapSource.CacheOption = BitmapCacheOption.OnLoad;
                        bitmapSource.StreamSource = stream;
                        bitmapSource.EndInit();

                        // The decoded image becomes the preview for this item, replacing whatever
                        // preview the upload would otherwise use.
                        fileItem.Content.PreviewImageOverride = bitmapSource;
                     }

                     ContentProperty[] contentProps;

                     {
                        // Local list collected by the helper below and turned into an array once
                        // all properties have been added.
                        List<ContentProperty> contentPropsList = new();

                        // A local function that captures contentPropsList. It builds a parameter
                        // through AcadPropAsRevitParam and copies all nine of its fields into a
                        // ContentProperty, so both paths share one conversion.
                        void addPropsHelper(string name, string valueStr, double? valueDbl, int storageUnitType)
                        {
                           var p = AcadPropAsRevitParam(name, valueStr, valueDbl, storageUnitType);
                           contentPropsList.Add(new ContentProperty(p.Name, p.Type, p.ValueText, p.StorageType, p.IsReadOnly, p.IsSharedParameter, p.ValueInHostUnits, p.HostUnitsType, p.ParameterType));
                        }

                        // Block sizes and block properties are added only when Content is
                        // BlockData. Other AutoCAD items get only filter and original-name
                        // properties.
                        if (fileItem.Content is BlockData blockData)
                        {
                           // Write file size;
                           Debug.Assert(contentSizeInMB > 0);
                           // Debug.Assert checks the size only in debug builds. The size is passed
                           // as the numeric value with an empty text value.
                           addPropsHelper("File Size", string.Empty, contentSizeInMB, 0);

                           if (blockData.NumericBlockProps is not null)
                           {
                              foreach (var (key, value) in blockData.NumericBlockProps)
                              {
                                 // Numeric block values go in the numeric slot with empty text,
                                 // using storage unit 0.
                                 addPropsHelper(key, string.Empty, value, 0);
                              }
                           }
                           if (blockData.StringBlockProps is not null)
                           {
                              foreach (var (key, value) in blockData.StringBlockProps)
                              {
                                 // String block values go in the text slot with a numeric value of
                                 // 0, using storage unit 1.
                                 addPropsHelper(key, value, 0, 1);
                              }
                           }
                        }

                        // These user-selected, curated values constitute the type parameters:
                        if (fileItem.Content.Category is not null && fileItem.Content.Category.UserSelectFilters is not null)
                        {
                           // A filter is skipped only when AppliesToContentType is set and
                           // IsTypeParameter is explicitly false. A filter with null
                           // AppliesToContentType or null IsTypeParameter is always included.
                           foreach (var filter in fileItem.Content.Category.UserSelectFilters.Where(x => x.AppliesToContentType is null || x.IsTypeParameter is null || (bool)x.IsTypeParameter))
                           {
                              // Note that a backslash is not an allowed Name/Key character.
                              // Specialized chars are needed so that the amxiliary string search categories
                              // that use slashes can work properly.
                              var name = filter.Name.Replace("\\", DashboardDS.BackslashReplacementString);
                              // If no value is selected, valueStr is null. It then fails all three
                              // tests below and the filter adds nothing.
                              var valueStr = filter.SelectedValue?.Name;

                              // Accepts exactly "true", "false", "True" and "False". A value such
                              // as "TRUE" fails int parsing and is stored as a string.
                              if (valueStr == true.ToString().ToLower() ||
                                  valueStr == false.ToString().ToLower() ||
                                  valueStr == "True" ||
                                  valueStr == "False")
                              {
                                 // The boolean becomes the number 1 or 0 with integer storage. For
                                 // example, "True" lowercases to "true" and is stored as 1.
                                 addPropsHelper(name, string.Empty, valueStr.ToLower() == true.ToString().ToLower() ? 1 : 0, DashboardDS._IntegerStorageUnitType);
                              }
                              else if (int.TryParse(valueStr, out int valueNum))
                              {
                                 // For example, "12" is stored as the number 12 with integer
                                 // storage and empty text.
                                 addPropsHelper(name, string.Empty, valueNum, DashboardDS._IntegerStorageUnitType);
                              }
                              else if (!string.IsNullOrWhiteSpace(valueStr))
                              {
                                 // Any other non-blank text is stored as a string property with
                                 // numeric value 0.
                                 addPropsHelper(name, valueStr, 0, DashboardDS._StringStorageUnitType);
                              }
                           }
                        }


                        // Provide for the provenance of a substitute block:
                        OriginalTypeName originalTypeNameStr;
                        {
                           // Holds the name the block is recorded under, either the file's own
                           // path or the name of the file it stands in for.
                           string? pathAndFilename;

                           var filename = Path.GetFileName(fileItem.Content.FilePath);

                           // The test uses a literal text and ignores case, while the split below
                           // uses DashboardDS.PreviewMarker, so the two must agree for the
                           // substitution to work.
                           if (filename.IndexOf("_TELBEZOPreview", StringComparison.CurrentCultureIgnoreCase) >= 0)
                           {
                              // Substituted
                              pathAndFilename = filename
                                 .Replace(DashboardDS.PreviewMarker, DashboardDS.PreviewMarker.ToLower())
                                 .Split(new[] { DashboardDS.PreviewMarker.ToLower() }, StringSplitOptions.None).First() + ".dwg";
                           }
                           else
                           {
                              // Not substituted
                              pathAndFilename = fileItem.Content.FilePath;
                           }

                           // GetFileNameWithoutExtension removes both folder and extension. In the
                           // substituted case, this leaves only the text that came before the
                           // marker.
                           originalTypeNameStr = new(Path.GetFileNameWithoutExtension(pathAndFilename));
                        }
                        // Added for every AutoCAD item that reaches this point, after the block
                        // and filter properties, using the property name that OriginalTypeName
                        // supplies.
                        addPropsHelper(originalTypeNameStr.PropertyName, originalTypeNameStr.Value, 0, DashboardDS._StringStorageUnitType);

                        // Taking an array fixes the set of properties so that later list changes
                        // cannot alter what gets uploaded.
                        contentProps = contentPropsList.ToArray();
                     }

                     // Replaces any ContentProperties already on the item rather than adding to
                     // them.
                     fileItem.Content.ContentProperties = contentProps;
                     #endregion

                     // Save success or failure:
                     var results = await UploadAsync(
                        fileItem: fileItem,
                        organizationId: organization.Id,
                        libraryIds: libraryIds,
                        tagIds: tagIds,
                        revisionNote: revisionNote,
                        uploadContent: doUploadContent,
                        upsertContentBuilder: _upsertContentBuilder,
                        designApplication: designApplication,
                        previewGeneratorSettings: null,
                        generatePreviewImageWithTELBEZOGenerator: organizationSettings.GeneratePreviewImageWithTELBEZOGenerator,
                        updateExistingContent: updateExistingContent);

                     // As in the Revit case, only new content is logged. Here the event prefix is
                     // "document_upload" and the size comes from FileInfo instead of the hub.
                     if (results.ResponseType == ResponseType.NewContent)
                     {
                        eventLogger.LogEvent(Shared.Analytics.EventCategory.FileUpload, Shared.Analytics.EventType.ContentUploaded, $"document_upload|{fileItem.Content.Name}|{contentSizeInMB}");

                        responseMessages.Add($"The upload of '{fileItem.Content.FilePath}' was successful.");
                     }
                     else if (results.ResponseType == ResponseType.UpdatedContent)
                     {
                        responseMessages.Add($"The upload of '{fileItem.Content.FilePath}' was successful.");
                     }
                     else if (results.ResponseType == ResponseType.NoResponse)
                     {
                        responseMessages.Add($"The attempt to upload '{fileItem.Content.FilePath}' did not complete.");
                     }
                     else if (results.ResponseType == ResponseType.ValidationFailed)
                     {
                        responseMessages.Add($"Failed to upload '{fileItem.Content.FilePath}' due to the following validation errors:{Environment.NewLine}{string.Join(Environment.NewLine, results.ValidationErrors.Select(s => $" - {s}"))}");
                     }
                     else if (results.ResponseType == ResponseType.UnexpectedFailure)
                     {
                        responseMessages.Add($"Failed to upload file '{fileItem.Content.FilePath}' due to an unexpected error.");
                     }
                  }
                  break;

               default:
                  throw new InvalidOperationException($"Unexpected content type ({fileItem.Content.ContentType})");
            }
         }
         #endregion

         // The log the upload was handed is shown when an error was logged to it.
         _app.DialogPresenter.ShowEventLogDialog(eventLogger, "Upload Content");

         // Returned only when every item has been processed without an early return or exception.
         return responseMessages;
      }

      /// <summary>
      /// Configures the builder for a single file and awaits the upsert. Type upload, preview
      /// upload and revision increment are always on. Only content upload and preview-generation
      /// activity depend on the arguments, and the remaining inputs go straight to WithUpsertAsync.
      /// </summary>
      private async Task<UpsertContentResponse> UploadAsync(
         FileItem fileItem,
         Guid organizationId,
         IReadOnlyCollection<Guid> libraryIds,
         IReadOnlyCollection<Guid> tagIds,
         string revisionNote,
         bool uploadContent,
         IUpsertContentBuilder upsertContentBuilder,
         DesignApplication.DesignApplication? designApplication,
         string? previewGeneratorSettings,
         bool generatePreviewImageWithTELBEZOGenerator,
         bool updateExistingContent)
      {
         var builderUpsertResponse = await upsertContentBuilder.WithContent(fileItem.Content)
            .WithGenerateActivity(generatePreviewImageWithTELBEZOGenerator)
            .WithUploadRevitType(true)
            .WithUploadContent(uploadContent)
            .WithUploadPreview(true)
            .WithIncrementRevision(true)
            .WithUpsertAsync(organizationId, libraryIds, tagIds, revisionNote, designApplication, previewGeneratorSettings, updateExistingContent);

         // Unwraps the builder's result so that callers see only the upsert response and its
         // ResponseType.
         return builderUpsertResponse.UpsertContentResponse;
      }

      /// <summary>
      /// Maps each family type model to a server RevitFamilyType, copying Name into TypeName and
      /// converting its parameters one by one with ToRevitParameter. ToArray runs the projection
      /// immediately.
      /// </summary>
      private IReadOnlyCollection<RevitFamilyType> ToRevitFamilyTypes(RevitFamilyTypeModels revitFamilyTypeModels)
      {
         var revitFamilyTypes = revitFamilyTypeModels.Select(revitFamilyType => new RevitFamilyType
         {
            ElementId = revitFamilyType.ElementId,
            ParentFamilyName = revitFamilyType.ParentFamilyName,
            TypeName = revitFamilyType.Name,
            ParentFamilyPath = revitFamilyType.ParentFamilyPath,
            Parameters = revitFamilyType.Parameters.Select(ToRevitParameter).ToArray()
         }).ToArray();

         return revitFamilyTypes;
      }

      /// <summary>
      /// Copies all nine parameter fields one-to-one without changing any values.
      /// </summary>
      private RevitParameter ToRevitParameter(RevitParameterData revitParameterData)
      {
         var revitParameter = new RevitParameter(
            name: revitParameterData.Name,
            type: revitParameterData.Type,
            valueText: revitParameterData.ValueText,
            storageType: revitParameterData.StorageType,
            isReadOnly: revitParameterData.IsReadOnly,
            isSharedParameter: revitParameterData.IsSharedParameter,
            valueInHostUnits: revitParameterData.ValueInHostUnits,
            hostUnitsType: revitParameterData.HostUnitsType,
            parameterType: revitParameterData.ParameterType);

         return revitParameter;
      }

      /// <summary>
      /// Returns true for any settings and libraries, so every per-file upload is told to upload
      /// its content.
      /// </summary>
      private bool ShouldUploadContent(
         OrganizationSettings organizationSettings, IEnumerable<MyLibrary> libraries) => true;


      #region Acad shared - set type properties
      /// <summary>
      /// Each combined assembly property becomes a row named by the tuple's Item1, with the text
      /// "true", no numeric value and integer storage. Null props produce an empty collection.
      /// </summary>
      private IReadOnlyCollection<AcadFileType> ToAcadComponentProperties(int categoryId, AssemblyInsertData data)
      {
         List<AcadFileType> fileTypes = new();

         if (data.CombinedAssemblyProps is not null)
         {
            foreach (var propObj in data.CombinedAssemblyProps)
            {
               var p = AcadPropAsRevitParam(propObj.Item1, true.ToString().ToLower(), null, DashboardDS._IntegerStorageUnitType);
               fileTypes.Add(
                  new(
                     categoryId, 
                     p.Name, 
                     p.Type, 
                     p.ValueText,
                     p.StorageType,
                     p.IsReadOnly, 
                     p.IsSharedParameter, 
                     p.ValueInHostUnits, 
                     p.HostUnitsType, 
                     p.ParameterType));
            }
         }

         return fileTypes;
      }

      /// <summary>
      /// Collects rows from five sources in this order: subassembly props, then the band, face,
      /// point and card-point dictionaries. Only the dictionary keys are used, every row gets the
      /// text "true", and a name found in several sources appears once per source.
      /// </summary>
      private IReadOnlyCollection<AcadFileType> ToAcadComponentProperties(int categoryId, SubassemblyInsertData data)
      {
         List<AcadFileType> fileTypes = new();

         if (data.SubAssemblyProps is not null)
         {
            foreach (var propObj in data.SubAssemblyProps)
            {
               var p = AcadPropAsRevitParam(propObj.Name, true.ToString().ToLower(), null, DashboardDS._IntegerStorageUnitType);
               fileTypes.Add(
                  new(
                     categoryId, 
                     p.Name, 
                     p.Type, 
                     p.ValueText, 
                     p.StorageType,
                     p.IsReadOnly, 
                     p.IsSharedParameter, 
                     p.ValueInHostUnits, 
                     p.HostUnitsType, 
                     p.ParameterType));
            }
         }
         if (data.BandBasedPropsDictionary is not null)
         {
            foreach (var key in data.BandBasedPropsDictionary.Keys)
            {
               var p = AcadPropAsRevitParam(key, true.ToString().ToLower(), null, DashboardDS._IntegerStorageUnitType);
               fileTypes.Add(new(categoryId, p.Name, p.Type, p.ValueText, p.StorageType, p.IsReadOnly, p.IsSharedParameter, p.ValueInHostUnits, p.HostUnitsType, p.ParameterType));
            }
         }
         if (data.FaceBasedPropsDictionary is not null)
         {
            foreach (var key in data.FaceBasedPropsDictionary.Keys)
            {
               var p = AcadPropAsRevitParam(key, true.ToString().ToLower(), null, DashboardDS._IntegerStorageUnitType);
               fileTypes.Add(new(categoryId, p.Name, p.Type, p.ValueText, p.StorageType, p.IsReadOnly, p.IsSharedParameter, p.ValueInHostUnits, p.HostUnitsType, p.ParameterType));
            }
         }
         if (data.PointBasedPropsDictionary is not null)
         {
            foreach (var key in data.PointBasedPropsDictionary.Keys)
            {
               var p = AcadPropAsRevitParam(key, true.ToString().ToLower(), null, DashboardDS._IntegerStorageUnitType);
               fileTypes.Add(new(categoryId, p.Name, p.Type, p.ValueText, p.StorageType, p.IsReadOnly, p.IsSharedParameter, p.ValueInHostUnits, p.HostUnitsType, p.ParameterType));
            }
         }
         if (data.CardPointPropsDictionary is not null)
         {
            foreach (var key in data.CardPointPropsDictionary.Keys)
            {
               var p = AcadPropAsRevitParam(key, true.ToString().ToLower(), null, DashboardDS._IntegerStorageUnitType);
               fileTypes.Add(new(categoryId, p.Name, p.Type, p.ValueText, p.StorageType, p.IsReadOnly, p.IsSharedParameter, p.ValueInHostUnits, p.HostUnitsType, p.ParameterType));
            }
         }

         return fileTypes;
      }

      /// <summary>
      /// Numeric block props carry their value in the numeric slot with double storage. String
      /// props carry their value as text with string storage, so each key becomes one row.
      /// </summary>
      private IReadOnlyCollection<AcadFileType> ToAcadComponentProperties(int categoryId, BlockInsertData data)
      {
         List<AcadFileType> fileTypes = new();

         if (data.NumericBlockProps is not null)
         {
            foreach (var (key, value) in data.NumericBlockProps)
            {
               var p = AcadPropAsRevitParam(key, string.Empty, value, DashboardDS._DoubleStorageUnitType);
               fileTypes.Add(
                  new(
                     categoryId,
                     p.Name,
                     p.Type,
                     p.ValueText,
                     p.StorageType,
                     p.IsReadOnly,
                     p.IsSharedParameter,
                     p.ValueInHostUnits,
                     p.HostUnitsType,
                     p.ParameterType));
            }
         }
         if (data.StringBlockProps is not null)
         {
            foreach (var (key, value) in data.StringBlockProps)
            {
               var p = AcadPropAsRevitParam(key, value, null, DashboardDS._StringStorageUnitType);
               fileTypes.Add(
                  new(
                     categoryId,
                     p.Name,
                     p.Type,
                     p.ValueText,
                     p.StorageType,
                     p.IsReadOnly,
                     p.IsSharedParameter,
                     p.ValueInHostUnits,
                     p.HostUnitsType,
                     p.ParameterType));
            }
         }

         return fileTypes;
      }

      /// <summary>
      /// Always returns exactly one row, named "CatalogPathAndFilename", holding the catalog path
      /// as text.
      /// </summary>
      private IReadOnlyCollection<AcadFileType> ToAcadComponentProperties(int categoryId, AcadPaletteCatalog data)
      {
         var p = AcadPropAsRevitParam("CatalogPathAndFilename", data.CatalogPathAndFilename, null, DashboardDS._StringStorageUnitType);
         return new[] { new AcadFileType(
            categoryId, 
            p.Name, 
            p.Type, 
            p.ValueText,
            p.StorageType,
            p.IsReadOnly,
            p.IsSharedParameter,
            p.ValueInHostUnits,
            p.HostUnitsType,
            p.ParameterType)
         };
      }

      /// <summary>
      /// Only boolean dictionary values produce rows, as text "1" for true or "0" for false.
      /// Entries with any other value type are skipped.
      /// </summary>
      private IReadOnlyCollection<AcadFileType> ToAcadComponentProperties(int categoryId, CommandMacroInsertData data)
      {
         List<AcadFileType> fileTypes = new();

         if (data.VisibilityPropDictionary is not null)
         {
            foreach (var (key, value) in data.VisibilityPropDictionary)
            {
               if (value is bool b)
               {
                  var p = AcadPropAsRevitParam(key, b ? 1.ToString() : 0.ToString(), null, DashboardDS._IntegerStorageUnitType);
                  fileTypes.Add(
                     new(
                        categoryId,
                        p.Name,
                        p.Type,
                        p.ValueText,
                        p.StorageType,
                        p.IsReadOnly,
                        p.IsSharedParameter,
                        p.ValueInHostUnits,
                        p.HostUnitsType,
                        p.ParameterType));
               }
            }
         }

         return fileTypes;
      }

      private IReadOnlyCollection<AcadFileType> ToAcadComponentProperties(int categoryId, C3DStyleInsertData data)
      {
         // Always returns exactly one row, named "Name", carrying the style name as text.
         var p = AcadPropAsRevitParam("Name", data.Name, null, DashboardDS._IntegerStorageUnitType);
         return new[] { new AcadFileType(
            categoryId, 
            p.Name, 
            p.Type, 
            p.ValueText,
            p.StorageType,
            p.IsReadOnly,
            p.IsSharedParameter,
            p.ValueInHostUnits,
            p.HostUnitsType,
            p.ParameterType) };
      }

      /// <summary>
      /// Builds a parameter with an empty type and no storage type, whose host-unit value is the
      /// numeric value given, and that is not read-only or shared. The storage unit type number is
      /// stored as text in the parameter-type slot. For example, an integer storage type of 1
      /// becomes ParameterType "1".
      /// </summary>
      private RevitParameter AcadPropAsRevitParam(
         string name,
         string valueStr,
         double? valueDbl,
         int storageUnitType)
      {
         // Every ToAcadComponentProperties overload and the content-property helper use this
         // constructor call, so changing it changes both the type rows written to the server and
         // the content properties that are uploaded.
         var p = new RevitParameter(
            name,
            "",
            valueStr,
            storageType: null,
            false,
            false,
            valueInHostUnits: valueDbl,
            hostUnitsType: default,
            storageUnitType.ToString());

         return p;
      }
      #endregion
   }
}
