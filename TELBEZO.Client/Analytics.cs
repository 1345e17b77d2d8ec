// The usage analytics of the programs. The analytics service is not rebuilt here: this plain stand-in writes the
// actions to the trace and sends nothing.
using System;
using System.Diagnostics;
using TELBEZO.Analytics.Shared;
using TELBEZO.Analytics.Shared.Models;

namespace TELBEZO.Analytics.Shared
{
    public static class MeasurementProtocolHelper
    {
        public enum AnalyzeElement
        {
            tlbrGroups
        }

        public enum AnalyzeVerb
        {
            Click
        }

        public class AnalyticsAction
        {
            public AnalyticsAction(AnalyzeElement element, AnalyzeVerb verb)
            {
                Element = element;
                Verb = verb;
            }

            public AnalyzeElement Element { get; }

            public AnalyzeVerb Verb { get; }

            public override string ToString() => Element + " " + Verb;
        }
    }
}

namespace TELBEZO.Analytics.Shared.Models
{
    /// <summary>
    /// The add-in whose usage is recorded.
    /// </summary>
    public class TelbezoAppInfo
    {
        public TelbezoAppInfo(Guid id, string name, string version)
        {
            Id = id;
            Name = name;
            Version = version;
        }

        public Guid Id { get; }

        public string Name { get; }

        public string Version { get; }

        public override string ToString() => Name + " " + Version + " (" + Id + ")";
    }

    /// <summary>
    /// The product the add-in belongs to.
    /// </summary>
    public class TelbezoProductInfo : TelbezoAppInfo
    {
        public TelbezoProductInfo(Guid id, string name, string version)
            : base(id, name, version)
        {
        }
    }

    /// <summary>
    /// The host program: its version, build, language and sub-version.
    /// </summary>
    public class AutodeskAppInfo
    {
        public AutodeskAppInfo(string version, string build, string language, string subVersion)
        {
            Version = version;
            Build = build;
            Language = language;
            SubVersion = subVersion;
        }

        public string Version { get; }

        public string Build { get; }

        public string Language { get; }

        public string SubVersion { get; }

        public override string ToString() => Version + " " + Build + " " + Language + " " + SubVersion;
    }

    public class TelbezoOrganizationInfo
    {
        public TelbezoOrganizationInfo(Guid id, string name)
        {
            Id = id;
            Name = name;
        }

        public Guid Id { get; }

        public string Name { get; }
    }

    public class TelbezoUserInfo
    {
        public TelbezoUserInfo(Guid id, string email, string displayName, TelbezoOrganizationInfo organization)
        {
            Id = id;
            Email = email;
            DisplayName = displayName;
            Organization = organization;
        }

        public Guid Id { get; }

        public string Email { get; }

        public string DisplayName { get; }

        public TelbezoOrganizationInfo Organization { get; }

        public override string ToString() => DisplayName + " <" + Email + "> of " + Organization?.Name;
    }
}

namespace TELBEZO.Analytics.Client
{
    public interface IAppAnalyticsClient
    {
        void StartSession();

        void EndSession();
    }

    /// <summary>
    /// One usage session of an add-in, recorded like the actions: written to the trace, sent nowhere.
    /// </summary>
    public class AppAnalyticsClient : IAppAnalyticsClient
    {
        private readonly string _session;

        public AppAnalyticsClient(string trackingId, TelbezoAppInfo app, TelbezoProductInfo product, AutodeskAppInfo host, TelbezoUserInfo user)
        {
            _session = trackingId + ": " + app + ", " + product + ", " + host + ", " + (user == null ? "no user" : user.ToString());
        }

        public void StartSession()
        {
            Trace.TraceInformation("analytics: session started: " + _session);
        }

        public void EndSession()
        {
            Trace.TraceInformation("analytics: session ended: " + _session);
        }
    }

    public class AppGoogleAnalyticsSingleton
    {
        public static AppGoogleAnalyticsSingleton Instance { get; } = new AppGoogleAnalyticsSingleton();

        public AnalyticsHelper Helper { get; } = new AnalyticsHelper();
    }

    public class AnalyticsHelper
    {
        public void SendAction(MeasurementProtocolHelper.AnalyticsAction action)
        {
            Trace.TraceInformation("analytics: " + action);
        }
    }
}

namespace TELBEZO.Analytics.Events
{
    /// <summary>
    /// An action of the user, recorded by the analytics (written to the trace).
    /// </summary>
    public class AnalyticsEvent
    {
        public AnalyticsEvent(string category, string action, string label = null)
        {
            Category = category;
            Action = action;
            Label = label;
        }

        public string Category { get; }

        public string Action { get; }

        public string Label { get; }

        public override string ToString() => Category + " " + Action + (Label == null ? string.Empty : " (" + Label + ")");
    }
}

namespace TELBEZO.Analytics
{
    /// <summary>
    /// Where the analytics reports what it does: the program's logger, of whatever type it has.
    /// </summary>
    public static class AnalyticsProcessor
    {
        public static object Logger { get; set; }
    }
}

namespace TELBEZO.Analytics.Shared
{
    /// <summary>
    /// The analytics of the program's session: the user and the session id, recorded to the trace only.
    /// </summary>
    public class AnalyticsService
    {
        public static AnalyticsService Instance { get; } = new AnalyticsService();

        private Guid _userAccountGuid;

        public Guid SessionId { get; } = Guid.NewGuid();

        public void SetUser(Guid accountGuid, string email)
        {
            _userAccountGuid = accountGuid;
            Trace.TraceInformation("analytics: user " + email + " (" + accountGuid + "), session " + SessionId);
        }

        public Guid GetAnalyticsClientUserAccountGuid() => _userAccountGuid;

        public Guid GetAnalyticsClientSessionId() => SessionId;

        public void TrackEvent(Events.AnalyticsEvent analyticsEvent)
        {
            Trace.TraceInformation("analytics: " + analyticsEvent);
        }
    }

    public static class FileVersionTools
    {
        /// <summary>
        /// The file version of the program (its entry assembly, else this one).
        /// </summary>
        public static string FileVersionString =>
            FileVersionInfo.GetVersionInfo((System.Reflection.Assembly.GetEntryAssembly() ?? typeof(FileVersionTools).Assembly).Location).FileVersion;
    }
}
