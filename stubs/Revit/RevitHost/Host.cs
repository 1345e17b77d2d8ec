// Stand-in for the Revit host program, written for this project: it does the host's part for the add-ins and no more.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    /// <summary>
    /// One Revit session: the application, the add-ins loaded into it and the commands typed to it.
    /// </summary>
    public class Host
    {
        private readonly List<IExternalApplication> _addIns = new List<IExternalApplication>();

        public Host(string versionNumber, string journalFile = null)
        {
            // The assemblies of Revit's own add-ins (Dynamo) are found in their folders under the program's AddIns.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                string addIns = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AddIns");
                string file = Directory.Exists(addIns) ? Directory.EnumerateFiles(addIns, new AssemblyName(args.Name).Name + ".dll", SearchOption.AllDirectories).FirstOrDefault() : null;
                return file == null ? null : Assembly.LoadFrom(file);
            };
            UIApplication = new UIApplication(new Application(versionNumber));
            if (journalFile != null) { UIApplication.Application.RecordingJournalFilename = Path.GetFullPath(journalFile); }
            ControlledApplication = new UIControlledApplication(UIApplication);
            TaskDialog.Application = UIApplication;
            TaskDialog.Answer = prompt =>
            {
                Log.WriteLine("dialog " + prompt);
                var answer = ReadAnswer?.Invoke();
                return Enum.TryParse(answer, true, out TaskDialogResult result) ? result : TaskDialogResult.Cancel;
            };
        }

        /// <summary>
        /// Where a dialog's answer comes from (a TaskDialogResult name, e.g. "Yes"); without it dialogs answer Cancel.
        /// </summary>
        public Func<string> ReadAnswer { get; set; }

        public UIApplication UIApplication { get; }

        public UIControlledApplication ControlledApplication { get; }

        public TextWriter Log { get; set; } = TextWriter.Null;

        /// <summary>
        /// Loads the applications of a .addin manifest (its Assembly path is relative to the manifest), or every
        /// IExternalApplication class of a dll, and calls OnStartup on each (one that throws has the result Failed).
        /// </summary>
        public IList<(IExternalApplication Application, Result Result)> Load(string path)
        {
            var loaded = new List<(IExternalApplication, Result)>();
            foreach (var entry in Entries(Path.GetFullPath(path)))
            {
                var assembly = Assembly.LoadFrom(entry.Key);
                var types = entry.Value != null
                    ? new[] { assembly.GetType(entry.Value, true) }
                    : assembly.GetTypes().Where(t => typeof(IExternalApplication).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface).ToArray();
                foreach (var type in types)
                {
                    var application = (IExternalApplication)Activator.CreateInstance(type);
                    Result result;
                    try
                    {
                        result = application.OnStartup(ControlledApplication);
                    }
                    catch (Exception e)
                    {
                        // As Revit does, the add-in that fails to start is reported and left out; the others go on.
                        Log.WriteLine("OnStartup " + type.FullName + " failed: " + e.Message);
                        loaded.Add((application, Result.Failed));
                        continue;
                    }
                    Log.WriteLine("OnStartup " + type.FullName + ": " + result);
                    _addIns.Add(application);
                    UIApplication.LoadedApplications.Add(application);
                    loaded.Add((application, result));
                }
            }
            return loaded;
        }

        private static IEnumerable<KeyValuePair<string, string>> Entries(string path)
        {
            if (!path.EndsWith(".addin", StringComparison.OrdinalIgnoreCase))
            {
                return new[] { new KeyValuePair<string, string>(path, null) };
            }
            var folder = Path.GetDirectoryName(path);
            return XElement.Load(path).Elements("AddIn")
                .Where(a => (string)a.Attribute("Type") == "Application")
                .Select(a => new KeyValuePair<string, string>(Path.Combine(folder, (string)a.Element("Assembly")), (string)a.Element("FullClassName")))
                .ToList();
        }

        /// <summary>
        /// Raised once the add-ins are loaded.
        /// </summary>
        public void Initialize()
        {
            UIApplication.Application.Initialized();
        }

        /// <summary>
        /// An idle moment: raised external events run, then Idling is raised; the commands and placements that the
        /// add-ins asked for are reported.
        /// </summary>
        public void Idle()
        {
            ExternalEvent.RunRaised(UIApplication, Log.WriteLine);
            UIApplication.RaiseIdling();
            foreach (var type in UIApplication.PlacementRequests) { Log.WriteLine("place an instance of " + type.Name); }
            foreach (var command in UIApplication.PostedCommands) { Log.WriteLine("run command " + command.Id); }
            UIApplication.PlacementRequests.Clear();
            UIApplication.PostedCommands.Clear();
        }

        /// <summary>
        /// Runs one typed command: open|new &lt;file&gt;, save, close, sync, view &lt;view id&gt;, print &lt;ids&gt; (a semicolon
        /// list), quit. Returns false on quit.
        /// </summary>
        public bool Execute(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2);
            var argument = parts.Length > 1 ? parts[1].Trim() : null;
            var active = UIApplication.ActiveUIDocument?.Document;
            switch (parts[0].ToLowerInvariant())
            {
                case "":
                    return true;
                case "open":
                    Log.WriteLine("opened " + UIApplication.OpenAndActivateDocument(argument).Document.PathName);
                    return true;
                case "new":
                    Log.WriteLine("created " + UIApplication.Activate(UIApplication.Application.NewDocument(argument)).Document.PathName);
                    return true;
                case "save":
                    active?.Save();
                    Log.WriteLine(active == null ? "no document is open" : "saved " + active.PathName);
                    return true;
                case "close":
                    active?.Close(false);
                    UIApplication.Activate(UIApplication.ActivatedDocuments.LastOrDefault());
                    Log.WriteLine(active == null ? "no document is open" : "closed " + active.PathName);
                    return true;
                case "sync":
                    if (active != null) { UIApplication.Application.Synchronize(active); }
                    Log.WriteLine(active == null ? "no document is open" : "synchronized " + active.PathName);
                    return true;
                case "view":
                    UIApplication.ActiveUIDocument.RequestViewChange((View)active.GetElement(new ElementId(int.Parse(argument))));
                    Log.WriteLine("active view " + argument);
                    return true;
                case "print":
                    var failed = UIApplication.Application.Print(active, argument.Split(';').Select(id => new ElementId(int.Parse(id))).ToList());
                    Log.WriteLine("printed " + argument + (failed.Count == 0 ? string.Empty : ", failed " + string.Join(";", failed.Select(id => id.IntegerValue))));
                    return true;
                case "quit":
                    Shutdown();
                    return false;
                default:
                    Log.WriteLine("unknown command: " + line + " (open|new <file>, save, close, sync, view <id>, print <ids>, quit)");
                    return true;
            }
        }

        /// <summary>
        /// Raises ApplicationClosing, closes the documents and calls OnShutdown on every add-in.
        /// </summary>
        public void Shutdown()
        {
            UIApplication.RaiseApplicationClosing();
            foreach (var document in UIApplication.Application.Documents.ToList())
            {
                document.Close(false);
            }
            UIApplication.Activate(null);
            foreach (var addIn in _addIns)
            {
                try
                {
                    Log.WriteLine("OnShutdown " + addIn.GetType().FullName + ": " + addIn.OnShutdown(ControlledApplication));
                }
                catch (Exception e)
                {
                    Log.WriteLine("OnShutdown " + addIn.GetType().FullName + " failed: " + e.Message);
                }
            }
            _addIns.Clear();
            UIApplication.LoadedApplications.Clear();
        }
    }
}
