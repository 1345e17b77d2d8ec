/*
 * Bundles a support ticket: the contact details, subject, description and notes, application and
 * product details, attached files and free-form custom properties. FeedbackType and IssueType both
 * use the FeedbackType enum. The timestamp is kept as text, so whoever fills it sets its format.
 */
using System;
using System.Collections.Generic;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>A support ticket with its diagnostics files.</summary>
    public class SubmitSupportRequest
    {
        public string Email { get; set; }
        public string Company { get; set; }
        public string CallBackNumber { get; set; }
        public string Subject { get; set; }
        public string Description { get; set; }
        public string FeedbackNotes { get; set; }
        public FeedbackType FeedbackType { get; set; }
        public FeedbackType IssueType { get; set; }
        public string Timestamp { get; set; }
        public string AppName { get; set; }
        public string ApplicationVersion { get; set; }
        public string ProductState { get; set; }
        public string ProductVersion { get; set; }
        public List<FileData> AttachFileData { get; set; }
        public Dictionary<string, string> CustomProperties { get; set; }
    }
}
