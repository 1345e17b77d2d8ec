/*
 * Gathers runtime, machine and process facts into one text of "name: value" lines. It then adds
 * one line for each loaded assembly whose name starts with the prefix in the filter, sorted by
 * name without regard to case. Each fact is read through a guard that drops only that line when
 * the read throws, while the whole assembly list shares one guard.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;

namespace TELBEZO.Hive.Cms.Shared
{
    /// <summary>
    /// The deeper details a developer needs with a support request: the runtime, the process and
    /// the TELBEZO assemblies it has loaded.
    /// </summary>
    public static class DevLogItems
    {
        /// <summary>
        /// The details as "name: value" lines; a detail that cannot be read is left out.
        /// </summary>
        public static string GetDevItems()
        {
            var text = new StringBuilder();

            // read runs inside the interpolation before AppendLine, so a throwing read leaves no
            // partial line behind.
            void add(string name, Func<object> read)
            {
                try
                {
                    text.AppendLine($"{name}: {read()}");
                }
                catch (Exception)
                {
                    // Left out.
                }
            }

            // Invariant culture keeps the text the same on every machine, and zzz adds the UTC
            // offset.
            add("Time", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss zzz", CultureInfo.InvariantCulture));
            add("OS", () => Environment.OSVersion.VersionString);
            add("64-bit OS", () => Environment.Is64BitOperatingSystem);
            add("64-bit process", () => Environment.Is64BitProcess);
            add("Runtime", () => Type.GetType("Mono.Runtime") is null ? $".NET Framework (CLR {Environment.Version})" : $"Mono (CLR {Environment.Version})");
            add("Processors", () => Environment.ProcessorCount);
            add("Culture", () => CultureInfo.CurrentCulture.Name);
            add("UI culture", () => CultureInfo.CurrentUICulture.Name);
            add("Time zone", () => TimeZoneInfo.Local.Id);
            add("Process", () => Process.GetCurrentProcess().MainModule.FileName);
            add("Process started", () => Process.GetCurrentProcess().StartTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            // Integer division truncates: 157,286,400 bytes gives 150 MB, and 1,048,575 bytes
            // gives 0 MB.
            add("Working set", () => $"{Process.GetCurrentProcess().WorkingSet64 / (1024 * 1024)} MB");
            add("Current directory", () => Environment.CurrentDirectory);

            try
            {
                // OrderBy reads every name before the first line is appended, so one failure in
                // the query leaves out all assembly lines, not only the remaining ones.
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()
                             .Select(a => a.GetName())
                             .Where(a => a.Name.StartsWith("TELBEZO", StringComparison.OrdinalIgnoreCase))
                             .OrderBy(a => a.Name, StringComparer.OrdinalIgnoreCase))
                {
                    text.AppendLine($"Assembly: {assembly.Name} {assembly.Version}");
                }
            }
            catch (Exception)
            {
                // Left out.
            }

            return text.ToString();
        }
    }
}
