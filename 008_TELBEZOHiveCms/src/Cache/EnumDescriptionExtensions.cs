using System;
using System.ComponentModel;
using System.Reflection;

namespace TELBEZO.Hive.Cms.Cache
{
    /// <summary>
    /// The text an enum value shows: its [Description] when it has one, else its name. The content
    /// cache puts it in the names of cached files (e.g. "Door (version 3) (Metric).rfa").
    /// </summary>
    internal static class EnumDescriptionExtensions
    {
        public static string GetDescription(this Enum value)
        {
            if (value == null)
            {
                return null;
            }

            string name = Enum.GetName(value.GetType(), value);
            if (name == null)
            {
                // A value with no name of its own (e.g. combined flags) is shown as ToString gives it.
                return value.ToString();
            }

            var description = value.GetType().GetField(name)?.GetCustomAttribute<DescriptionAttribute>();
            return description?.Description ?? name;
        }
    }
}
