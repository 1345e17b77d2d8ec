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
