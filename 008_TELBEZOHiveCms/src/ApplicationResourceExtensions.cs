using System;
using System.Collections;
using System.Resources;
using System.Windows;

namespace TELBEZO.Hive.Cms
{
    public static class ApplicationResourceExtensions
    {
        /// <summary>
        /// Adds the resource dictionaries compiled into the program's assembly (its XAML under Resources/) to the
        /// application's resources. Each view holds its own resources, so none ship yet.
        /// </summary>
        public static void LoadResources(this Application application)
        {
            var assembly = application.GetType().Assembly;
            var name = assembly.GetName().Name;
            using (var stream = assembly.GetManifestResourceStream(name + ".g.resources"))
            {
                if (stream == null)
                    return;
                using (var reader = new ResourceReader(stream))
                {
                    foreach (DictionaryEntry entry in reader)
                    {
                        var key = (string)entry.Key;
                        if (key.StartsWith("resources/") && key.EndsWith(".baml"))
                            application.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("/" + name + ";component/" + key.Substring(0, key.Length - ".baml".Length) + ".xaml", UriKind.Relative) });
                    }
                }
            }
        }
    }
}
