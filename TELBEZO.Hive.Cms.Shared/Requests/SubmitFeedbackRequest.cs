/*
 * Bundles a feedback's description with the activity GUID, the application name, release and
 * version, the client's IP address, the handling settings and a list of attachments. Settings and
 * Attachments stay null until they are set.
 */
using System;
using System.Collections.Generic;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Feedback sent to the product server.</summary>
    public class SubmitFeedbackRequest
    {
        public Guid ApplicationActivityGuid { get; set; }
        public string ApplicationName { get; set; }
        public string ApplicationRelease { get; set; }
        public string ApplicationVersion { get; set; }
        public string ClientIpAddress { get; set; }
        public string Description { get; set; }
        public SubmitFeedbackSettings Settings { get; set; }
        public List<FeedbackAttachment> Attachments { get; set; }
    }
}
