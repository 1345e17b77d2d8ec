/*
 * Uploads a batch of file items under one organization into the chosen libraries with the chosen
 * tags and a revision note. Progress goes to the progress view model and events to the event
 * logger, and the result comes back as a read-only collection of strings.
 */
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Util.LoggingTools;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms
{
    public interface IContentUploader
    {
        Task<IReadOnlyCollection<string>> UploadAsync(IdName organization, IReadOnlyCollection<MyLibrary> libraries, IReadOnlyCollection<MyTag> tags, IReadOnlyCollection<FileItem> fileItems, string revisionNote, EventLoggingDSFunctions eventLogger, ProgressViewModel progressViewModel, DesignApplication.DesignApplication designApplication, bool updateExistingContent);
    }
}
