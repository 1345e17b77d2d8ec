// Stand-in for AutoCAD's Dynamo runtime (AcDynamoApp), written for this project: Dynamo itself is not here, so a
// script is checked and reported, not run.
using System;
using System.IO;

namespace Autodesk.AutoCAD.DynamoApp
{
    public static class AcDynamoRuntime
    {
        /// <summary>
        /// Runs a Dynamo script (a .dyn file) on the active drawing: the stand-in checks that there is one and that
        /// the script exists, and writes the run to the command line.
        /// </summary>
        public static void RunDynamoScript(string scriptPath)
        {
            if (string.IsNullOrEmpty(scriptPath)) { throw new ArgumentNullException(nameof(scriptPath)); }
            if (!File.Exists(scriptPath)) { throw new FileNotFoundException("The Dynamo script does not exist.", scriptPath); }
            var document = ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument
                ?? throw new InvalidOperationException("Dynamo needs an active drawing.");
            ApplicationServices.Core.Application.Log.WriteLine("Dynamo script " + Path.GetFullPath(scriptPath) + " run on " + document.Name);
        }
    }
}
