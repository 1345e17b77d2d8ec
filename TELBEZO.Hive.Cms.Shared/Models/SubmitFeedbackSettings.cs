/*
 * Carries who submitted a feedback, its type, whether app state information goes with it and under
 * which transaction GUID, and which notifications are enabled.
 */
using System;

namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>How a feedback is handled.</summary>
    public class SubmitFeedbackSettings
    {
        public Guid SubmittedByAccountGuid { get; set; }
        public FeedbackType FeedbackType { get; set; }
        public bool IncludeAppStateInformation { get; set; }
        public Guid AppStateInformationTransactionGuid { get; set; }
        public bool EnableErrorNotification { get; set; }
        public bool EnableFeedbackNotification { get; set; }
    }
}
