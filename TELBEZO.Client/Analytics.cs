// The usage analytics of the programs. The analytics service is not rebuilt here: this plain stand-in writes the
// actions to the trace and sends nothing.
using System.Diagnostics;
using TELBEZO.Analytics.Shared;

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

namespace TELBEZO.Analytics.Client
{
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
