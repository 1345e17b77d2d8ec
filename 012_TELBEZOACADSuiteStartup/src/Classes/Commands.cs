/*
 * Loads add-on assemblies into AutoCAD when this extension starts and registers two commands, one
 * that launches an external CMS executable and one that opens a support request. Initialize first
 * loads every DLL under a per-user pack folder in application data, then the DLLs in that folder's
 * YEAR_ subfolder, whose name is built from GetAutoCADYear. Load failures are appended to log.log
 * beside this assembly rather than thrown, so startup continues.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.IO;
using TELBEZO.Util.CommonDialogs;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace TELBEZO.ACAD.SuiteStartup.Classes
{
	public class Commands : IExtensionApplication
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Initialize()
		{
			string logPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "log.log");
			string packFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELBEZO\\PackDLLs");
			// When the pack folder is absent, only a log entry is written, and neither the root
			// folder nor the year subfolder is loaded.
			bool packFolderMissing = !Directory.Exists(packFolder);
			if (packFolderMissing)
			{
				string messageFormat = "ERROR:  The following path does not exist: " + Environment.NewLine + Environment.NewLine + "{0}";
				File.AppendAllText(logPath, string.Format("[{0}]: {1}", DateTime.Now, string.Format(messageFormat, packFolder)));
			}
			else
			{
				try
				{
					// A failure here is logged but does not stop the attempt on the year subfolder
					// below.
					this.LoadAssembliesFromFolder(packFolder);
				}
				catch (System.Exception ex)
				{
					string message = string.Format("Couldn't load DLLs root folder:  " + Environment.NewLine + Environment.NewLine + "{0}", ex.Message);
					File.AppendAllText(logPath, string.Format("[{0}]: {1}", DateTime.Now, message));
				}
				// The root pass searches all subdirectories, so DLLs in this subfolder are already
				// attempted once before this second pass.
				string yearFolder = Path.Combine(packFolder, "YEAR_" + this.GetAutoCADYear());
				bool yearFolderExists = Directory.Exists(yearFolder);
				if (yearFolderExists)
				{
					try
					{
						this.LoadAssembliesFromFolder(yearFolder);
					}
					catch (System.Exception ex2)
					{
						string message = string.Format("Couldn't load DLLs year root folder:  " + Environment.NewLine + Environment.NewLine + "This is not a critical error in most cases \r\n{0}", ex2.Message);
						File.AppendAllText(logPath, string.Format("[{0}]: {1}", DateTime.Now, message));
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Terminate()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[CommandMethod("HiveCmsSupport")]
		public void HiveCmsSupport()
		{
			try
			{
				// Any exception is swallowed, so the command never reports an error to AutoCAD.
				this.OpenSupport("HiveCms");
			}
			catch
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[CommandMethod("HiveCms")]
		public void HiveCms()
		{
			Common.LaunchCMS();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OpenSupport(string itemName)
		{
			try
			{
				TELBEZOSupport.ContactSupport(TELBEZOSupportType.Hivelab, this.GetAutoCADYear(), itemName, Assembly.GetExecutingAssembly());
			}
			catch
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadAssembliesFromFolder(string folder)
		{
			// A missing folder returns silently without throwing.
			bool folderExists = Directory.Exists(folder);
			if (folderExists)
			{
				StringBuilder stringBuilder = new StringBuilder();
				foreach (string dllPath in Directory.GetFiles(folder, "*.dll", SearchOption.AllDirectories))
				{
					// The interface assembly is skipped; upper-casing the path makes the suffix
					// match case-insensitive.
					bool flag2 = !dllPath.ToUpperInvariant().EndsWith("AUTODESK.AUTOCAD.INTERFACE.DLL");
					if (flag2)
					{
						bool flag3 = !dllPath.ToUpperInvariant().EndsWith("AUTODESK.AUTOCAD.INTERFACE.DLL");
						if (flag3)
						{
							try
							{
								Assembly.LoadFrom(dllPath);
							}
							catch (System.Exception ex)
							{
								// A failure is recorded and the loop goes on, so one bad DLL does
								// not stop the remaining files from loading.
								stringBuilder.AppendLine("\t* " + dllPath + ". Exception:  " + ex.Message);
							}
						}
					}
				}
				bool anyLoadFailed = stringBuilder.Length > 0;
				if (anyLoadFailed)
				{
					// Thrown only after every file has been tried, carrying one line per failed
					// DLL for the caller to log.
					throw new System.Exception("Not all DLLs could be loaded...\r\n" + stringBuilder.ToString());
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetAutoCADYear()
		{
			return "2021";
		}
	}
}
