using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Collections.Generic;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Analytics.Shared;
using TELBEZO.Util.DebugTools;
using System.Windows.Media.Imaging;

namespace TELBEZO.Hive.Cms
{
    internal static class FeedbackBuilder
    {
        internal static SubmitFeedbackRequest BuildBugFeedback(string errorDescription, Logger logger)
        {
            return Build(errorDescription, FeedbackType.Bug, logger, includeLogFile: true);
        }


        internal static SubmitFeedbackRequest Build(
            string description, 
            FeedbackType feedbackType, 
            Logger logger, 
            bool includeLogFile, 
            BitmapImage screenshot = null, 
            IEnumerable<string> attachmentFilePaths = null,
            int? maxAttachmentFileSize = null)
        {
            try
            {
                var attachments = new List<FeedbackAttachment>();

                if (includeLogFile)
                {
                    var logFile = Logger.GetLogToStream();

                    var logBytes = File.ReadAllBytes(Logger.CurrentLogFilePath);

                    var logAttachment = new FeedbackAttachment
                    {
                        Name = Path.GetFileName(Logger.CurrentLogFilePath),

                        Base64EncodedContent = Convert.ToBase64String(logBytes)

                    };

                    attachments.Add(logAttachment);
                }

                if (screenshot != null)
                {
                    var encoder = new JpegBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(screenshot));

                    byte[] screenshotBytes;
                    using (var stream = new MemoryStream())
                    {
                        encoder.Save(stream);
                        screenshotBytes = stream.ToArray();
                    }

                    var screenshotAttachment = new FeedbackAttachment
                    {
                        Name = "Screenshot.jpg",

                        Base64EncodedContent = Convert.ToBase64String(screenshotBytes)

                    };

                    attachments.Add(screenshotAttachment);
                }

                if (attachmentFilePaths != null)
                {
                    foreach (var attachmentFilePath in attachmentFilePaths)
                    {
                        // Ignore attachment files that do not exist
                        if (!File.Exists(attachmentFilePath))
                            continue;

                        var attachmentName = Path.GetFileName(attachmentFilePath);

                        var attachmentBytes = File.ReadAllBytes(attachmentFilePath);

                        if (!maxAttachmentFileSize.HasValue || attachmentBytes.Length <= maxAttachmentFileSize.Value)
                        {
                            var attachment = new FeedbackAttachment
                            {
                                Name = attachmentName,

                                Base64EncodedContent = Convert.ToBase64String(attachmentBytes)
                            };

                            attachments.Add(attachment);
                        }
                    }
                }

                var setting = new SubmitFeedbackSettings
                {
                    SubmittedByAccountGuid = AnalyticsService.Instance.GetAnalyticsClientUserAccountGuid(),

                    FeedbackType = feedbackType,

                    IncludeAppStateInformation = true,
                    AppStateInformationTransactionGuid = AnalyticsService.Instance.GetAnalyticsClientSessionId()
                };


                var request = new SubmitFeedbackRequest
                {
                    ApplicationActivityGuid = Guid.NewGuid(),
                    ApplicationName = "HIVE CMS",
#if SHELL_BUILD
        ApplicationRelease = "Revit_22_SHELL",
#elif CAD_4_REVIT
        ApplicationRelease = "Revit_21",
#elif CAD_4_ACAD
        ApplicationRelease = "ACAD_21",
#else
        ApplicationRelease = "HIVE_CMS_21",
#endif
                    ApplicationVersion = TELBEZO.Analytics.Shared.FileVersionTools.FileVersionString,
                    ClientIpAddress = "",
                    Description = description,

#if SHELL_BUILD
        Settings = new SubmitFeedbackSettings
        { 
            EnableErrorNotification = true, 
            EnableFeedbackNotification = true, 
            IncludeAppStateInformation = true
        },
#else
                    Settings = setting,
#endif

                    Attachments = attachments
                };

                return request;
            }
            catch (Exception exception)
            {
                logger.WriteLine(
                    LoggingLevel.Log1,
                    $"Service.SubmitFeedback() : An exception was caught while building the request. Message: {exception.Message}");

                throw;
            }
        }
    }
}
