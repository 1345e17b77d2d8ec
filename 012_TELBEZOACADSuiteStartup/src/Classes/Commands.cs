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
			string text = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "log.log");
			string text2 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELBEZO\\PackDLLs");
			// When the root folder is missing, nothing is loaded, including the year folder, and
			// only a log entry is written.
			bool flag = !Directory.Exists(text2);
			if (flag)
			{
				string text3 = "ERROR:  The following path does not exist: " + Environment.NewLine + Environment.NewLine + "{0}";
				object arg = text2;
				File.AppendAllText(text, string.Format("[{0}]: {1}", DateTime.Now, string.Format(text3, arg)));
			}
			else
			{
				// The root folder is loaded before the year folder, and a failure in the root
				// still lets the year folder load.
				try
				{
					this.LoadAssembliesFromFolder(text2);
				}
				catch (System.Exception ex)
				{
					string text4 = string.Format("Couldn't load DLLs root folder:  " + Environment.NewLine + Environment.NewLine + "{0}", ex.Message);
					File.AppendAllText(text, string.Format("[{0}]: {1}", DateTime.Now, text4));
				}
				// With the year fixed at 2021 this resolves to a folder named YEAR_2021 under
				// PackDLLs.
				string text5 = Path.Combine(text2, "YEAR_" + this.GetAutoCADYear());
				bool flag2 = Directory.Exists(text5);
				if (flag2)
				{
					try
					{
						this.LoadAssembliesFromFolder(text5);
					}
					catch (System.Exception ex2)
					{
						string text6 = string.Format("Couldn't load DLLs year root folder:  " + Environment.NewLine + Environment.NewLine + "This is not a critical error in most cases \r\n{0}", ex2.Message);
						File.AppendAllText(text, string.Format("[{0}]: {1}", DateTime.Now, text6));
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
			// Support errors are swallowed so the command never breaks the drawing session.
			try
			{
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
			bool flag = Directory.Exists(folder);
			if (flag)
			{
				StringBuilder stringBuilder = new StringBuilder();
				// Subfolders are searched too, so every DLL below the folder is loaded.
				foreach (string text in Directory.GetFiles(folder, "*.dll", SearchOption.AllDirectories))
				{
					// Interface assemblies are skipped because the host application supplies them;
					// the check ignores case.
					bool flag2 = !text.ToUpperInvariant().EndsWith("AUTODESK.AUTOCAD.INTERFACE.DLL");
					if (flag2)
					{
						bool flag3 = !text.ToUpperInvariant().EndsWith("AUTODESK.AUTOCAD.INTERFACE.DLL");
						if (flag3)
						{
							try
							{
								Assembly.LoadFrom(text);
							}
							catch (System.Exception ex)
							{
								stringBuilder.AppendLine("\t* " + text + ". Exception:  " + ex.Message);
							}
						}
					}
				}
				bool flag4 = stringBuilder.Length > 0;
				if (flag4)
				{
					// Failures are collected so one bad file does not stop the rest from loading;
					// a single exception then reports them all.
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
