/*
 * Static helpers for the startup module: launching the CMS executable from application data,
 * building paths in an output subfolder beside this assembly, and showing exceptions with added
 * context. ModuleFileName is set by the static constructor and names the subfolder that
 * GetModuleFilePath appends.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

namespace TELBEZO.ACAD.SuiteStartup
{
	public class Common
	{
		internal static string ModuleFileName;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static Common()
		{
			ModuleFileName = "TELBEZO_HIVECMS_OUTPUT";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LaunchCMS()
		{
			try
			{
				string cmsExePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TELBEZO", "HIVE CMS", "TELBEZO.CMS.exe");
				// When the executable is absent, a message box is shown instead of throwing.
				if (File.Exists(cmsExePath))
				{
					Process.Start(cmsExePath);
				}
				else
				{
					MessageBox.Show("HIVE CMS", "CMS");
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "ERROR");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetCmsPageName()
		{
			return "TELBEZO_HIVECMS_OUTPUT";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetModuleFilePath()
		{
			return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), ModuleFileName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ShowError(Exception ex, string outputMessage)
		{
			Exception ex2 = null;
			// A null, empty or whitespace-only message shows the original exception unchanged;
			// otherwise it is wrapped and kept as the inner exception, so "Save failed" with
			// "Access denied" shows "Save failed. Access denied".
			if (string.IsNullOrEmpty(outputMessage) || string.IsNullOrEmpty(outputMessage.Trim()))
			{
				ex2 = ex;
			}
			else
			{
				ex2 = new Exception(string.Format("{0}. {1}", outputMessage, ex.Message), ex);
			}
			TELBEZO.Util.CommonDialogs.ExceptionDialog.ShowDialog(ex2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetPathInAssemblyFolder(string fileName)
		{
			string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			// The result is a wildcard pattern rather than a single file: fileName "a" matches
			// files named "a." with any text before XLAUDIT.
			string relativePattern = "TELBEZO_HIVECMS_OUTPUT\\" + fileName + ".*XLAUDIT";
			return Path.Combine(directoryName, relativePattern);
		}
	}
}
