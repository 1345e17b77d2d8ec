using System;
using System.IO;
using System.Threading.Tasks;
using TELBEZO.Client.Shared;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Shared;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Hive.Cms.Shared.Revit.Requests;
using TELBEZO.Hive.Cms.Shared.Revit.Responses;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Whether the downloads progress window is shown.
    /// </summary>
    public class DownloadsProgressWindow : NotifyPropertyChanged
    {
        private bool _isActive;

        public bool IsActive
        {
            get => _isActive;
            set => Set(ref _isActive, value);
        }
    }

    /// <summary>
    /// The Revit document that the user picked in the program.
    /// </summary>
    public class SelectedRevitDocument : NotifyPropertyChanged
    {
        private string _filePath;
        private bool _isActiveReferenceFile;

        public string FilePath
        {
            get => _filePath;
            set => Set(ref _filePath, value);
        }

        /// <summary>
        /// Set while the document is used as the reference file of the active one.
        /// </summary>
        public bool IsActiveReferenceFile
        {
            get => _isActiveReferenceFile;
            set => Set(ref _isActiveReferenceFile, value);
        }
    }

    public class SelectedRevitDocumentData
    {
        public SelectedRevitDocument SelectedRevitDocument { get; set; } = new SelectedRevitDocument();
    }

    /// <summary>
    /// Shows a message to the user.
    /// </summary>
    public interface IMessageService
    {
        void Show(string title, string message);
    }

    /// <summary>
    /// Shows messages through the dialog presenter.
    /// </summary>
    public class MessageService : IMessageService
    {
        private readonly IDialogPresenter _dialogPresenter;

        public MessageService(IDialogPresenter dialogPresenter)
        {
            _dialogPresenter = dialogPresenter;
        }

        public void Show(string title, string message) => _dialogPresenter.ShowMessageDialog(message, title);
    }

    /// <summary>
    /// Content files of the CMS server by their file id: plain files as bytes, Revit families
    /// written to a folder of their own.
    /// </summary>
    public interface IRepositoryApi
    {
        Task<byte[]> GetContentByShaAsync(GetContentByHashRequest request);

        Task<DownloadRevitFamilyResponse> DownloadRevitFamilyAsync(DownloadRevitFamilyRequest request);
    }

    /// <summary>
    /// Hands on to the CMS server's content and Revit family clients.
    /// </summary>
    public class RepositoryApi : IRepositoryApi
    {
        private readonly IHiveCmsClient _client;

        public RepositoryApi(IHiveCmsClient client)
        {
            _client = client;
        }

        public Task<byte[]> GetContentByShaAsync(GetContentByHashRequest request)
        {
            return _client.Contents.DownloadFileAsync(request.Data);
        }

        /// <summary>
        /// Writes the downloaded family into a new folder under %TEMP%; the written file is the
        /// response's metadata file.
        /// </summary>
        public async Task<DownloadRevitFamilyResponse> DownloadRevitFamilyAsync(DownloadRevitFamilyRequest request)
        {
            var response = await _client.RevitFamilies.DownloadAsync(request.Data);
            if (response?.FileStream == null)
            {
                return response;
            }

            var folder = Path.Combine(Path.GetTempPath(), "HiveCms", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var filePath = Path.Combine(folder, Path.GetFileName(response.Filename));

            using (var source = response.FileStream)
            using (var target = File.Create(filePath))
            {
                await source.CopyToAsync(target);
            }

            response.TempDirectoryPath = folder;
            response.MetadataFilePath = filePath;
            response.Success = true;
            return response;
        }
    }

    /// <summary>
    /// A CIM record: the drawing it was made from and the one it was written to.
    /// </summary>
    public class CimRecord
    {
        public string SrcFilePath { get; set; }

        public string DstFilePath { get; set; }
    }

    public interface IContentDetailsApi
    {
        Task<ContentDetails> Details(Guid contentId);
    }

    public interface ICimApi
    {
        Task<CimRecord> GetCIMFromContentId(Guid contentId, int version);
    }

    /// <summary>
    /// The clients that the design-application side reads content data with.
    /// </summary>
    public class DesignToDataClients
    {
        public IContentDetailsApi Contents { get; set; }

        public ICimApi CreateCIM { get; set; }
    }

    public class HttpClients
    {
        public DesignToDataClients DesignToData { get; set; } = new DesignToDataClients();
    }

    /// <summary>
    /// Content details through the CMS server's content client.
    /// </summary>
    public class ContentDetailsApi : IContentDetailsApi
    {
        private readonly IHiveCmsClient _client;

        public ContentDetailsApi(IHiveCmsClient client)
        {
            _client = client;
        }

        public Task<ContentDetails> Details(Guid contentId) => _client.Contents.GetDetailsAsync(contentId);
    }

    /// <summary>
    /// Version file names on the update source.
    /// </summary>
    public static class ToolVersions
    {
        public const string IMPORTERVERSIONFILENAME = "HiveCms.version";
    }
}
