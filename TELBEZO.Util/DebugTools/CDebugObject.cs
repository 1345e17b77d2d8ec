using System.Collections.Generic;
using System.Linq;

namespace TELBEZO.Util.DebugTools
{
    /// <summary>
    /// A diagnostic message: where it comes from and the named values that go with it.
    /// </summary>
    public class CDebugObject
    {
        public string StrClassName { get; set; }

        public string StrMethodName { get; set; }

        public List<KeyValuePair<string, object>> Messages { get; } = new List<KeyValuePair<string, object>>();

        public void AddMessage(string name, object value)
        {
            Messages.Add(new KeyValuePair<string, object>(name, value));
        }

        public override string ToString()
        {
            return StrClassName + "." + StrMethodName + ": " + string.Join("; ", Messages.Select(m => m.Key + " = " + m.Value));
        }
    }

    public static class BroadcastMessageService
    {
        /// <summary>
        /// Reports an alert on the standard error stream and to the trace listeners.
        /// </summary>
        public static void EmitAlertBroadcastMessage(CDebugObject debug)
        {
            System.Console.Error.WriteLine("ALERT " + debug);
            System.Diagnostics.Trace.TraceWarning(debug.ToString());
        }
    }
}
