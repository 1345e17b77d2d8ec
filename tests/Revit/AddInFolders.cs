using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using Autodesk.Revit.UI;
using Microsoft.CSharp;

namespace Program.Tests.Revit
{
    /// <summary>
    /// Lays out add-in folders: copies of the parts' built add-ins, and small assemblies compiled for the test.
    /// </summary>
    internal static class AddInFolders
    {
        /// <summary>
        /// Copies a part's built add-in (dll and .addin manifest) into a folder and returns the manifest's path.
        /// </summary>
        internal static string CopyPart(string partFolder, string assemblyName, string destination)
        {
            var partOutput = PartOutput(partFolder);
            Directory.CreateDirectory(destination);
            foreach (var extension in new[] { ".dll", ".addin" })
            {
                File.Copy(Path.Combine(partOutput, assemblyName + extension), Path.Combine(destination, assemblyName + extension), true);
            }
            return Path.Combine(destination, assemblyName + ".addin");
        }

        /// <summary>
        /// The build output folder of a part, in the configuration the tests are built in.
        /// </summary>
        internal static string PartOutput(string partFolder)
        {
            var testOutput = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var root = testOutput;
            while (!File.Exists(Path.Combine(root.FullName, "Program.sln"))) { root = root.Parent; }
            return Path.Combine(root.FullName, partFolder, "bin", testOutput.Parent.Name, testOutput.Name);
        }

        /// <summary>
        /// Compiles an assembly; with a class name, that class is a Revit application which appends "startup &lt;version&gt;"
        /// and "shutdown" lines to the marker file.
        /// </summary>
        internal static void Compile(string dllPath, string fullClassName = null, string markerFile = null)
        {
            string source = "public class Empty {}";
            if (fullClassName != null)
            {
                int dot = fullClassName.LastIndexOf('.');
                source = "namespace " + fullClassName.Substring(0, dot) + " { public class " + fullClassName.Substring(dot + 1) + " : Autodesk.Revit.UI.IExternalApplication {" +
                    " public Autodesk.Revit.UI.Result OnStartup(Autodesk.Revit.UI.UIControlledApplication a) { System.IO.File.AppendAllText(@\"" + markerFile + "\", \"startup \" + a.ControlledApplication.VersionNumber + \"\\n\"); return Autodesk.Revit.UI.Result.Succeeded; }" +
                    " public Autodesk.Revit.UI.Result OnShutdown(Autodesk.Revit.UI.UIControlledApplication a) { System.IO.File.AppendAllText(@\"" + markerFile + "\", \"shutdown\\n\"); return Autodesk.Revit.UI.Result.Succeeded; } } }";
            }
            Directory.CreateDirectory(Path.GetDirectoryName(dllPath));
            var parameters = new CompilerParameters(new[] { typeof(IExternalApplication).Assembly.Location, typeof(Autodesk.Revit.DB.Document).Assembly.Location }, dllPath);
            var results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, source);
            if (results.Errors.HasErrors)
            {
                throw new InvalidOperationException(string.Join(Environment.NewLine, results.Errors.Cast<CompilerError>()));
            }
        }

        internal static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "addins-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        internal static bool IsLoaded(string assemblyName) =>
            AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == assemblyName);
    }
}
