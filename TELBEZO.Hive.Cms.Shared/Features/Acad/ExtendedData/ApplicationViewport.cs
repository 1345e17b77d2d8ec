using System;
using System.Collections.Generic;
using TELBEZO.Hive.Cms.Shared.Constants;
using TELBEZO.Hive.Cms.Shared.Contracts;

namespace TELBEZO.Hive.Cms.Shared.Features.Acad.ExtendedData
{
    /// <summary>
    /// The viewport options of the AutoCAD side (e.g. whether opened files load into a viewport), by control name.
    /// Kept in memory for the session.
    /// </summary>
    public static class ApplicationViewport
    {
        private static readonly object Sync = new object();
        private static readonly Dictionary<string, bool> Values = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The value of an option; false when it was never set.</summary>
        public static bool GetConfigurationValue(string controlName)
        {
            lock (Sync)
            {
                return controlName != null && Values.TryGetValue(controlName, out var value) && value;
            }
        }

        public static void SetConfigurationValue(string controlName, bool value)
        {
            if (controlName == null) throw new ArgumentNullException(nameof(controlName));
            lock (Sync)
            {
                Values[controlName] = value;
            }
        }

        /// <summary>Puts every option back to its initial value (all off).</summary>
        public static Result SetInitialConfiguration()
        {
            lock (Sync)
            {
                Values.Clear();
                Values[AcadControlNamesConstants.VIEWPORT_CB] = false;
            }
            return Result.Success();
        }
    }
}
