/*
 * Collects a file's metadata and bytes and sends them to the CMS server as one upsert request,
 * together with the content's name, extra properties and preview. Callers start with WithContent,
 * which returns a new builder that shares this one's client. They then chain the With flag setters
 * on that new builder and finish with WithUpsertAsync. Build joins GetProperties, which reads
 * file-system facts and Windows shell properties into a fixed list of keys, with FileToByteArray.
 * WithUpsertAsync catches every exception from building or sending and reports it as
 * UnexpectedFailure in its result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TELBEZO.Analytics.Shared;
using TELBEZO.Hive.Cms.Resources;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using Unity;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Turns a request into a upsert content object.
    /// </summary>
    /// <seealso cref="TELBEZO.Hive.Cms.IUpsertContentBuilder" />
    public class UpsertContentBuilder : IUpsertContentBuilder
    {
        /// <summary>
        /// The client that WithUpsertAsync sends through. It stays null for a builder made with the
        /// parameterless constructor and is passed on to every builder that WithContent creates.
        /// </summary>
        private readonly TELBEZO.Hive.Cms.Clients.IHiveCmsClient _client;
        /// <summary>
        /// Set only through WithContent. Its FilePath, Name, ContentProperties and
        /// PreviewImageBytes feed the request, so WithUpsertAsync on a builder without content ends
        /// in UnexpectedFailure.
        /// </summary>
        private TELBEZO.Hive.Cms.UI.Shared.Models.ContentData _content;
        /// <summary>
        /// This flag, _uploadRevitType and _incrementRevision are copied unchanged into the request
        /// fields of the same meaning.
        /// </summary>
        private bool _generateActivity;
        private bool _uploadRevitType;
        /// <summary>
        /// The only flag that starts true: the file's bytes are read and sent unless
        /// WithUploadContent(false) is called.
        /// </summary>
        private bool _uploadContent = true;
        /// <summary>
        /// The preview is attached only when this is true and the content actually holds preview
        /// bytes.
        /// </summary>
        private bool _uploadPreview;
        private bool _incrementRevision;

        /// <summary>
        /// A builder without a client; Build still works, but an upsert has nothing to send
        /// through.
        /// </summary>
        public UpsertContentBuilder()
        {
        }

        /// <summary>
        /// A builder that also uploads, through the CMS server's content client.
        /// </summary>
        public UpsertContentBuilder(TELBEZO.Hive.Cms.Clients.IHiveCmsClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Use the returned builder for the following With calls: flags set on this instance before
        /// the call are not carried into the new one.
        /// </summary>
        public IUpsertContentBuilder WithContent(TELBEZO.Hive.Cms.UI.Shared.Models.ContentData content)
        {
            // Each upload starts from a builder of its own, so one content's options never carry
            // over to the next.
            return new UpsertContentBuilder(_client) { _content = content };
        }

        /// <summary>
        /// Each setter here changes one field on this instance and returns it, so calls chain and
        /// the last value set wins.
        /// </summary>
        public IUpsertContentBuilder WithGenerateActivity(bool generateActivity) { _generateActivity = generateActivity; return this; }

        public IUpsertContentBuilder WithUploadRevitType(bool uploadRevitType) { _uploadRevitType = uploadRevitType; return this; }

        public IUpsertContentBuilder WithUploadContent(bool uploadContent) { _uploadContent = uploadContent; return this; }

        public IUpsertContentBuilder WithUploadPreview(bool uploadPreview) { _uploadPreview = uploadPreview; return this; }

        public IUpsertContentBuilder WithIncrementRevision(bool incrementRevision) { _incrementRevision = incrementRevision; return this; }

        /// <summary>
        /// Builds the content's properties (its file's, then its own) and bytes from its file and
        /// sends them to the CMS server. A server that returns nothing gives NoResponse; a failure, UnexpectedFailure.
        /// </summary>
        public async System.Threading.Tasks.Task<UpsertContentBuilderResult> WithUpsertAsync(
            Guid organizationId,
            IReadOnlyCollection<Guid> libraryIds,
            IReadOnlyCollection<Guid> tagIds,
            string revisionNote,
            DesignApplication.DesignApplication designApplication,
            string previewGeneratorSettings,
            bool updateExistingContent)
        {
            // Created before the try so that the success path and the failure path return the same
            // object.
            var response = new TELBEZO.Hive.Cms.Shared.Responses.UpsertContentResponse();
            try
            {
                // Properties are always read; bytes only when _uploadContent is true. A missing or
                // unreadable file throws here and is reported as UnexpectedFailure.
                var upsertContent = this.Build(_content.FilePath, _uploadContent);
                // The file's properties come first, then the content's own; duplicate keys are
                // kept. For example, the 46 file entries plus 2 content properties give 48. A null
                // library or tag collection becomes an empty list. The file part is named by
                // GetFileName, so C:\Lib\Door.rfa is sent as Door.rfa.
                var request = new UpsertContentRequest
                {
                    OrganizationId = organizationId,
                    LibraryIds = libraryIds?.ToList() ?? new List<Guid>(),
                    TagIds = tagIds?.ToList() ?? new List<Guid>(),
                    RevisionNote = revisionNote,
                    Name = _content.Name,
                    Properties = upsertContent.Properties.Concat(_content.ContentProperties ?? new ContentProperty[0]).ToList(),
                    // The file's bytes and the preview go as the request's stream parts.
                    File = upsertContent.Content == null ? null : new UploadFile(System.IO.Path.GetFileName(_content.FilePath), new System.IO.MemoryStream(upsertContent.Content)),
                    Thumbnail = _uploadPreview && _content.PreviewImageBytes != null ? new UploadFile("preview.png", new System.IO.MemoryStream(_content.PreviewImageBytes)) : null,
                    IncrementRevision = _incrementRevision,
                    GenerateActivity = _generateActivity,
                    UploadRevitType = _uploadRevitType,
                    PreviewGeneratorSettings = previewGeneratorSettings,
                    UpdateExistingContent = updateExistingContent
                };

                // The stream form, the only one that sends the request itself (organization, libraries, tags, note,
                // properties) beside the file.
                var content = await _client.Contents.UpsertAsync(request, true);
                // A null reply gives NoResponse. Otherwise the updateExistingContent argument
                // alone decides between UpdatedContent and NewContent; nothing in the server's
                // reply is checked.
                response.ResponseType = content == null
                    ? TELBEZO.Hive.Cms.Shared.Responses.ResponseType.NoResponse
                    : updateExistingContent ? TELBEZO.Hive.Cms.Shared.Responses.ResponseType.UpdatedContent : TELBEZO.Hive.Cms.Shared.Responses.ResponseType.NewContent;
            }
            catch (Exception exception)
            {
                // The null-conditional keeps this logging step from throwing when no content was
                // set.
                System.Diagnostics.Trace.WriteLine($"Upload of '{_content?.FilePath}' failed: {exception}");
                // The exception is not rethrown; callers learn of the failure only through this
                // response type.
                response.ResponseType = TELBEZO.Hive.Cms.Shared.Responses.ResponseType.UnexpectedFailure;
            }

            // Always returns a result, with the response type set by one of the paths above.
            return new UpsertContentBuilderResult { UpsertContentResponse = response };
        }

        /// <summary>
        /// Builds the specified file path.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="uploadContent">if set to <c>true</c> [upload content].</param>
        /// <returns>
        /// A upsert content request.
        /// </returns>
        public UpsertContent Build(string filePath, bool uploadContent)
        {
            // Public, so a caller can collect properties and bytes without sending them.
            var properties = this.GetProperties(filePath);
            return new UpsertContent
            {
                Properties = properties.ToList(),
                Content = uploadContent ? this.FileToByteArray(filePath) : null
            };
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>
        /// The properties.
        /// </returns>
        private IReadOnlyCollection<ContentProperty> GetProperties(string filePath)
        {
            // Entries are added in a fixed order, and every key is added even when its value is
            // empty.
            var attributes = new List<ContentProperty>();

            // FileInfo.Length below throws FileNotFoundException when the file does not exist.
            var file = new FileInfo(filePath);
            // The \\?\ prefix asks the shell for an extended-length path, which lets paths longer
            // than MAX_PATH be read; it takes the full path, and a share's \\server\share path as
            // \\?\UNC\server\share.
            var shellFile = ShellFile.FromFilePath(file.FullName.StartsWith(@"\\") ? @"\\?\UNC\" + file.FullName.Substring(2) : @"\\?\" + file.FullName);
            // The text before the first backslash. C:\Lib\Door.rfa gives C:, while a share path
            // such as \\server\share\x gives an empty string because the backslash is at index 0.
            var drivePrefix = file.FullName.Substring(0, file.FullName.IndexOf(@"\"));
            this.Add(attributes, @"Drive", drivePrefix);
            // Folder is the full directory path; Filename includes the extension; FileExtension
            // keeps its dot, as in .rfa.
            this.Add(attributes, @"Folder", file.DirectoryName);
            this.Add(attributes, @"Filename", file.Name);
            this.Add(attributes, @"FileExtension", file.Extension);
            // The size in bytes as a decimal string, for example 1048576.
            this.Add(attributes, @"FileSize", file.Length.ToString());
            // One shell property feeds keys for several applications. System.Author alone fills
            // Revit.BuildingName, Cadwork.Company, MicrosoftOffice.Author, Authors and Manager,
            // Dwg.Author and Qto.UserName, so the same value shows up under every prefix whatever
            // program made the file.
            this.Add(attributes, @"Revit.ModelName", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Title)));
            this.Add(attributes, @"Revit.BuildingName", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Author)));
            this.Add(attributes, @"Revit.BuildingSector", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Comment)));
            this.Add(attributes, @"Revit.Category", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Category)));
            this.Add(attributes, @"Revit.VersionCreated", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.ProgramName)));
            this.Add(attributes, @"Revit.CreatedBy", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.ApplicationName)));
            this.Add(attributes, @"Revit.Omniclass", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Keywords)));
            this.Add(attributes, @"Revit.ShowOmni", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.NetworkLocation)));
            this.Add(attributes, @"Cadwork.Company", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Author)));
            this.Add(attributes, @"Cadwork.Industry", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Comment)));
            this.Add(attributes, @"Cadwork.CadworkVersion", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.ProgramName)));
            this.Add(attributes, @"Cadwork.Subject", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Subject)));
            this.Add(attributes, @"MicrosoftOffice.Author", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Author)));
            this.Add(attributes, @"MicrosoftOffice.Comment", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Comment)));
            this.Add(attributes, @"MicrosoftOffice.Category", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Category)));
            this.Add(attributes, @"MicrosoftOffice.Company", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Company)));
            this.Add(attributes, @"MicrosoftOffice.UpdateDate", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.DateModified)));
            this.Add(attributes, @"MicrosoftOffice.ApplicationName", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.ApplicationName)));
            this.Add(attributes, @"MicrosoftOffice.Authors", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Author)));
            this.Add(attributes, @"MicrosoftOffice.Title", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Title)));
            this.Add(attributes, @"MicrosoftOffice.Manager", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Author)));
            this.Add(attributes, @"MicrosoftOffice.Subject", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Subject)));
            this.Add(attributes, @"MicrosoftOffice.Tags", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Keywords)));
            this.Add(attributes, @"Dwg.Author", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Author)));
            this.Add(attributes, @"Dwg.Comment", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Comment)));
            this.Add(attributes, @"Dwg.Category", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Category)));
            this.Add(attributes, @"Dwg.Company", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Company)));
            this.Add(attributes, @"Dwg.DateCreated", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.DateCreated)));
            this.Add(attributes, @"Dwg.DateModified", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.DateModified)));
            this.Add(attributes, @"Dwg.ApplicationName", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.ApplicationName)));
            this.Add(attributes, @"Dwg.Title", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Title)));
            this.Add(attributes, @"Dwg.Subject", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Subject)));
            this.Add(attributes, @"Dwg.Tags", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Keywords)));
            // The Qto keys pair the same shell properties with other meanings, for example Subject
            // as ModelName and Comment as ModelGUID.
            this.Add(attributes, @"Qto.ModelName", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Subject)));
            this.Add(attributes, @"Qto.ModelGUID", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Comment)));
            this.Add(attributes, @"Qto.Version", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.ApplicationName)));
            this.Add(attributes, @"Qto.UserName", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Author)));
            this.Add(attributes, @"Qto.DateCreated", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.DateCreated)));
            this.Add(attributes, @"Qto.Return", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Category)));
            this.Add(attributes, @"Qto.Clash", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.Keywords)));
            this.Add(attributes, @"Qto.ClashShowGuid", this.GetValueAsString(shellFile.Properties.GetProperty(SystemProperties.System.NetworkLocation)));
            // Released once every read is done; the values are already held as strings.
            shellFile.Dispose();
            return attributes;
        }

        /// <summary>
        /// Adds the specified attributes.
        /// </summary>
        /// <param name="attributes">
        /// The attributes.
        /// </param>
        /// <param name="attributeKey">
        /// The attribute key.
        /// </param>
        /// <param name="propertyValue">
        /// The property value.
        /// </param>
        private void Add(List<ContentProperty> attributes, string attributeKey, string propertyValue)
        {
            // No check for an existing key or an empty value; each call appends one entry.
            attributes.Add(new ContentProperty { Key = attributeKey, Value = propertyValue });
        }

        /// <summary>
        /// Reads the whole file into one array, so a file longer than int.MaxValue bytes cannot be
        /// read here.
        /// </summary>
        private byte[] FileToByteArray(string fileName)
        {
            // FileMode.Open throws when the file is missing instead of creating it.
            using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                var reader = new BinaryReader(fs);
                return reader.ReadBytes((int) fs.Length);
            }            
        }

        /// <summary>
        /// Gets the value of a Shell Property.
        /// </summary>
        /// <param name="property">The shell property.</param>
        /// <returns>The property value as a string.</returns>
        private string GetValueAsString(IShellProperty property)
        {
            // A missing property or value becomes an empty string, so the key is still sent, with
            // no value.
            if (property?.ValueAsObject == null)
            {
                return string.Empty;
            }

            // Strings are returned as they are, before any date or array handling.
            if (property.ValueAsObject is string desc)
            {
                return desc;
            }

            // Dates are written with the format string kept in WebApiResources, so every date key
            // uses one format.
            if (property.ValueAsObject is DateTime dt)
            {
                return dt.ToString(WebApiResources.UniversalSortableDsDateTimeFormat);
            }

            // Typed nullable-date properties are checked next; Value is formatted only when it
            // holds a date.
            var property1 = property as ShellProperty<DateTime?>;
            if (property1?.Value != null)
            {
                var dateTime = property1.Value.GetValueOrDefault();
                return dateTime.ToString(WebApiResources.UniversalSortableDsDateTimeFormat);
            }

            if (property is ShellProperty<DateTime> property2)
            {
                var dateTime = property2.Value;
                return dateTime.ToString(WebApiResources.UniversalSortableDsDateTimeFormat);
            }

            // Only the first element of an array is kept: Keywords of doors and steel give doors,
            // and an empty array gives an empty string.
            if (property.ValueAsObject is string[])
            {
                return ((string[])property.ValueAsObject).FirstOrDefault() ?? string.Empty;
            }

            // Any other type, such as a number, falls back to ToString; a uint of 12 gives 12.
            return property.ValueAsObject.ToString();
        }
    }
}
