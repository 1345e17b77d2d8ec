// Stand-in for the AutoCAD host program, written for this project: it does the host's part for the add-ins and no more.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using AcadApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace AcadHost
{
    /// <summary>
    /// One AutoCAD session: the add-ins loaded into it, their commands, and the commands typed to it.
    /// </summary>
    public class Host
    {
        private readonly List<IExtensionApplication> _addIns = new List<IExtensionApplication>();
        private readonly Dictionary<string, MethodInfo> _commands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<Type, object> _commandObjects = new Dictionary<Type, object>();
        private readonly HashSet<Assembly> _loaded = new HashSet<Assembly>();
        private TextWriter _log = TextWriter.Null;

        /// <summary>
        /// As in AutoCAD, an add-in that is loaded into the process later (by another add-in) is loaded as NETLOAD does.
        /// </summary>
        public Host()
        {
            AppDomain.CurrentDomain.AssemblyLoad += OnAssemblyLoad;
        }

        private void OnAssemblyLoad(object sender, AssemblyLoadEventArgs e)
        {
            if (e.LoadedAssembly.GetReferencedAssemblies().Any(a => a.Name == typeof(IExtensionApplication).Assembly.GetName().Name)) { Load(e.LoadedAssembly); }
        }

        /// <summary>
        /// Where the session's output goes: the command line, messages and the host's own notes.
        /// </summary>
        public TextWriter Log
        {
            get { return _log; }
            set { _log = value; AcadApplication.Log = value; }
        }

        /// <summary>
        /// Where the answers to the editor's prompts come from; without it prompts are cancelled.
        /// </summary>
        public Func<string> ReadAnswer
        {
            get { return AcadApplication.ReadAnswer; }
            set { AcadApplication.ReadAnswer = value; }
        }

        /// <summary>
        /// Loads an add-in dll as NETLOAD does: its commands are registered and Initialize is called on each of its
        /// IExtensionApplication classes (one that throws is reported, and the others go on).
        /// </summary>
        public void Load(string path) => Load(Assembly.LoadFrom(Path.GetFullPath(path)));

        private void Load(Assembly assembly)
        {
            if (!_loaded.Add(assembly)) { return; }
            Type[] types;
            try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            foreach (var method in types.SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)))
            {
                // A method whose signature names a type this machine does not have (WPF under Mono) is not a command here.
                IEnumerable<CommandMethodAttribute> commands;
                try { commands = method.GetCustomAttributes<CommandMethodAttribute>().ToList(); } catch (FileNotFoundException) { continue; }
                foreach (var command in commands) { _commands[command.GlobalName] = method; }
            }
            foreach (var type in types.Where(t => typeof(IExtensionApplication).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface))
            {
                var application = (IExtensionApplication)Activator.CreateInstance(type);
                _commandObjects[type] = application;
                try
                {
                    application.Initialize();
                    _addIns.Add(application);
                    Log.WriteLine("Initialize " + type.FullName + ": done");
                }
                catch (System.Exception e)
                {
                    Log.WriteLine("Initialize " + type.FullName + " failed: " + e.Message);
                }
            }
        }

        /// <summary>
        /// An idle moment: Idle is raised, then the command lines that documents queued are run (Esc and Ctrl+C
        /// characters in them cancel the running command: between commands they do nothing).
        /// </summary>
        public void Idle()
        {
            AcadApplication.RaiseIdle();
            while (AcadApplication.PendingCommands.Count > 0)
            {
                foreach (var line in AcadApplication.PendingCommands.Dequeue().Split(new[] { '\n', '\r', '\x1B', '\x03' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    Execute(line);
                }
            }
        }

        /// <summary>
        /// Runs one typed line: new [template], open &lt;file&gt;, save, saveas &lt;file&gt;, close, netload [dll] (without
        /// the dll, the next line answers its prompt), quit, or a command of a loaded add-in (a command name may have
        /// AutoCAD's '_' and '.' prefixes). Returns false on quit.
        /// </summary>
        public bool Execute(string line)
        {
            var parts = line.Trim().TrimStart('_', '.').Split(new[] { ' ' }, 2);
            // A file name may be quoted, as AutoCAD takes it at its prompts.
            var argument = parts.Length > 1 ? parts[1].Trim().Trim('"') : null;
            var documents = AcadApplication.DocumentManager;
            var active = documents.MdiActiveDocument;
            switch (parts[0].ToLowerInvariant())
            {
                case "":
                    return true;
                case "new":
                    Log.WriteLine("created " + documents.AddNew(argument).Name);
                    return true;
                case "open":
                    Log.WriteLine("opened " + documents.Open(argument).Name);
                    return true;
                case "save":
                case "saveas":
                    if (active == null) { Log.WriteLine("no drawing is open"); return true; }
                    string path = argument ?? (active.IsNamedDrawing ? active.Name : Path.GetFullPath(active.Name));
                    active.Database.SaveAs(path, DwgVersion.Current);
                    active.Name = path;
                    active.IsNamedDrawing = true;
                    Log.WriteLine("saved " + path);
                    return true;
                case "close":
                    if (active == null) { Log.WriteLine("no drawing is open"); return true; }
                    documents.Close(active);
                    Log.WriteLine("closed " + active.Name);
                    return true;
                case "netload":
                    if (argument == null) { Log.Write("\nAssembly file name: "); argument = ReadAnswer?.Invoke()?.Trim().Trim('"'); }
                    if (!string.IsNullOrEmpty(argument)) { Load(argument); }
                    return true;
                case "quit":
                    Shutdown();
                    return false;
            }
            if (!_commands.TryGetValue(parts[0], out var method))
            {
                Log.WriteLine("Unknown command \"" + parts[0].ToUpperInvariant() + "\".");
                return true;
            }
            object target = null;
            if (!method.IsStatic && !_commandObjects.TryGetValue(method.DeclaringType, out target))
            {
                target = _commandObjects[method.DeclaringType] = Activator.CreateInstance(method.DeclaringType, true);
            }
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Log.WriteLine("Command " + parts[0].ToUpperInvariant() + " failed: " + e.InnerException.Message);
            }
            return true;
        }

        /// <summary>
        /// Raises BeginQuit, closes the documents and calls Terminate on every add-in.
        /// </summary>
        public void Shutdown()
        {
            AppDomain.CurrentDomain.AssemblyLoad -= OnAssemblyLoad;
            AcadApplication.RaiseBeginQuit();
            foreach (Document document in AcadApplication.DocumentManager)
            {
                AcadApplication.DocumentManager.Close(document);
            }
            foreach (var addIn in _addIns)
            {
                try
                {
                    addIn.Terminate();
                    Log.WriteLine("Terminate " + addIn.GetType().FullName + ": done");
                }
                catch (System.Exception e)
                {
                    Log.WriteLine("Terminate " + addIn.GetType().FullName + " failed: " + e.Message);
                }
            }
            _addIns.Clear();
        }
    }
}
