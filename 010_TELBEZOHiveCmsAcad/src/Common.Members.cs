using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Acap = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace TELBEZO.Hive.Cms.Acad
{
    /// <summary>
    /// The members of Common that the add-in calls and Common.cs does not hold. Its texts, like the ones Common.cs
    /// reads from its hidden table, are not in the sources: each is a neutral placeholder, its own name.
    /// </summary>
    internal static partial class Common
    {
        internal const string AcAp_NotLoaded_Text = nameof(AcAp_NotLoaded_Text);
        internal const string AutoCAD_Civil_3D_is_not_running = nameof(AutoCAD_Civil_3D_is_not_running);
        internal const string AutoCAD_is_not_running = nameof(AutoCAD_is_not_running);
        internal const string C3DStyleInsert_EncounteredError_Text = nameof(C3DStyleInsert_EncounteredError_Text);
        internal const string C3DStyleInsert_Failed_Text = nameof(C3DStyleInsert_Failed_Text);
        internal const string C3DStyleLoaded_Text = nameof(C3DStyleLoaded_Text);
        internal const string CreatedBy_Text = nameof(CreatedBy_Text);
        internal const string DateCreated_Text = nameof(DateCreated_Text);
        internal const string DateModified_Text = nameof(DateModified_Text);
        internal const string Description_Text = nameof(Description_Text);
        internal const string ModifiedBy_Text = nameof(ModifiedBy_Text);
        internal const string NotFound_Text = nameof(NotFound_Text);
        internal const string Style_Text = nameof(Style_Text);
        internal const string LoadCoreNotAllowedMessage = nameof(LoadCoreNotAllowedMessage);
        internal const string NotRunningMessage = nameof(NotRunningMessage);
        internal const string NO_DOCUMENT_FOUND = nameof(NO_DOCUMENT_FOUND);
        internal const string PALETTE_NOT_RUNNING = nameof(PALETTE_NOT_RUNNING);

        /// <summary>
        /// The key of the TELBEZO standards storage that the add-in writes to.
        /// </summary>
        internal const string ClientStandardsHiveDllKey = nameof(ClientStandardsHiveDllKey);

        /// <summary>
        /// The add-in's title and version, as the HiveVer command shows them.
        /// </summary>
        internal static string GetAssemblyTitle()
        {
            var assembly = Assembly.GetExecutingAssembly();
            string title = assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title ?? assembly.GetName().Name;
            return title + " " + assembly.GetName().Version;
        }

        internal static string GetVersion() => FullVersion;

        /// <summary>
        /// "64" in a 64-bit AutoCAD, "32" otherwise: the part of a standards API dll's name that tells its platform.
        /// </summary>
        internal static string GetPlatformBitDescription() => Environment.Is64BitProcess ? "64" : "32";

        internal static bool IsAppOpen() => Acap.DocumentManager != null;

        /// <summary>
        /// Whether the active drawing is saved in a file.
        /// </summary>
        internal static bool IsDocumentSaved()
        {
            var document = Acap.DocumentManager.MdiActiveDocument;
            return document != null && document.IsNamedDrawing && File.Exists(document.Name);
        }

        /// <summary>
        /// Lets the assemblies that the add-in ships beside it be found when AutoCAD looks for them.
        /// </summary>
        internal static void LoadDependentAssemblies()
        {
            string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                string name = new AssemblyName(args.Name).Name;
                var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
                string file = Path.Combine(folder, name + ".dll");
                return loaded ?? (File.Exists(file) ? Assembly.LoadFrom(file) : null);
            };
        }
    }
}
