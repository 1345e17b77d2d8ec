/*
 * Holds shared settings and helpers for the AutoCAD add-in: text values looked up by numeric id
 * through GetString, release and version details of the running AutoCAD, and checks on the active
 * drawing. The static constructor fills the name fields once, on first use of the class.
 * InitializeVersionInfo must run before the version properties or ShowException are used, since
 * they read those properties. ResolvePath and GetDataFilePath build file paths from the looked-up
 * strings.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using Acap = Autodesk.AutoCAD.ApplicationServices.Core.Application;

using Exception = System.Exception;

namespace TELBEZO.Hive.Cms.Acad
{
	internal static partial class Common
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		static Common()
		{
			XI7o9RRkw1I6Plj98o.aiaawKLbNOQOxRpMCf.CDIILKOLAPEGKLBFLLICEPMINKJJGAOCLGOO();
			// Each name field gets the text stored under its id, after the call on the line above
			// has run.
			DataFileName = GetString(1502);
			SettingName = GetString(1536);
			SectionName = GetString(1642);
			KeyName = GetString(1700);
			DisplayName = GetString(1752);
		}

		internal static string DataFileName;
		internal static string SettingName;
		internal static string SectionName;
		internal static string KeyName;
		internal static readonly string DisplayName;

		/// <summary>
		/// The version properties stay at their defaults (0 or null) until InitializeVersionInfo
		/// sets them.
		/// </summary>
		internal static int ReleaseYear { get; private set; }

		internal static string MajorVersion { get; private set; }

		internal static string MinorVersion { get; private set; }

		internal static int MajorVersionNumber { get; private set; }

		internal static string BuildVersion { get; private set; }

		internal static string FullVersion { get; private set; }

		internal static string ProductLanguage { get; private set; }

		private static string GetString(int id)
		{
			return fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.KBDHNIGDKKMIECOHLCGJLCIBJOEACKHCABAA(id);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void InitializeVersionInfo()
		{
			MajorVersionNumber = Acap.Version.Major;
			MajorVersion = Acap.Version.Major.ToString();
			MinorVersion = Acap.Version.Minor.ToString();
			BuildVersion = Acap.Version.Build.ToString();
			FullVersion = Acap.Version.ToString();
			ProductLanguage = new System.Globalization.CultureInfo(SystemObjects.DynamicLinker.ProductLcid).EnglishName;
			// The major and minor numbers are joined by the text for id 50, then matched in
			// GetReleaseYear; a pair it doesn't list gives -1.
			ReleaseYear = GetReleaseYear(MajorVersion + GetString(50) + MinorVersion);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetActiveDrawingReleaseYear()
		{
			// The drawing's file is read into a separate database with no document, so the open
			// drawing itself is not touched.
			string name = Acap.DocumentManager.MdiActiveDocument.Name;

			string versionName = string.Empty;

			int versionNumber = 0;

			int result = 0;

			try
			{
				using (Database database = new Database(false, true))
				{
					database.ReadDwgFile(name, FileOpenMode.OpenForReadAndAllShare, false, null);

					// MC0To0 is the empty value of DwgVersion, so the file's original version is
					// used instead. ToString gives the enum name, such as "AC1027".
					if (database.LastSavedAsVersion == DwgVersion.MC0To0)
					{
						versionName = database.OriginalFileVersion.ToString();
					}
					else
					{
						versionName = database.LastSavedAsVersion.ToString();
					}

					// Only six-character version names are parsed; the last two characters are
					// taken as the number, e.g. a name ending in "27" gives 27, which maps to
					// 2013. Other lengths leave versionNumber at 0 and the result at 0.
					if (!string.IsNullOrWhiteSpace(versionName) && versionName.Length == 6)
					{
						versionName = versionName.Substring(versionName.Length - 2);
						// int.Parse throws on non-digit characters; the catch below turns that
						// into -1.
						versionNumber = int.Parse(versionName);
					}

					if (versionNumber > 0)
					{
						result = DwgVersionToYear(versionNumber);
					}
				}
			}
			catch
			{
				// -1 marks a failed read, while 0 means the version was read but not mapped.
				result = -1;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int DwgVersionToYear(int version)
		{
			// Codes 12 and 14 return 13 and 14, not four-digit years, and any code not listed
			// returns 0.
			switch (version)
			{
			case 12:
				return 13;
			case 14:
				return 14;
			case 15:
				return 2000;
			case 18:
				return 2004;
			case 21:
				return 2007;
			case 24:
				return 2010;
			case 27:
				return 2013;
			case 32:
				return 2018;
			default:
				return 0;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetReleaseYear(string version)
		{
			// The checks run in order and stop at the first exact, case-sensitive match. Each
			// check looks its text up again.
			if (version == GetString(1102))
			{
				return 2007;
			}
			if (version == GetString(1114))
			{
				return 2008;
			}
			if (version == GetString(1126))
			{
				return 2009;
			}
			if (version == GetString(1138))
			{
				return 2010;
			}
			if (version == GetString(1150))
			{
				return 2011;
			}
			if (version == GetString(1162))
			{
				return 2012;
			}
			if (version == GetString(1174))
			{
				return 2013;
			}
			if (version == GetString(1186))
			{
				return 2014;
			}
			if (version == GetString(1198))
			{
				return 2015;
			}
			if (version == GetString(1210))
			{
				return 2016;
			}
			if (version == GetString(1222))
			{
				return 2017;
			}
			if (version == GetString(1234))
			{
				return 2018;
			}
			if (version == GetString(1246))
			{
				return 2019;
			}
			if (version == GetString(1258))
			{
				return 2020;
			}
			if (version == GetString(1270))
			{
				return 2021;
			}
			if (version == GetString(1282))
			{
				return 2022;
			}
			if (version == GetString(1294))
			{
				return 2023;
			}
			if (version == GetString(1306))
			{
				return 2024;
			}
			return -1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsActiveDrawingNamed()
		{
			try
			{
				// Any exception, and a missing active document, give false.
				Document mdiActiveDocument = Acap.DocumentManager.MdiActiveDocument;

				if (mdiActiveDocument != null)
				{
					if (mdiActiveDocument.IsNamedDrawing)
					{
						return true;
					}
					return false;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ShowException(Exception exception, string message, Window owner)
		{
			Exception ex = null;

			// A blank or whitespace-only message shows the exception unchanged. Otherwise a new
			// exception holds the formatted text of the message and the original Message, and
			// keeps the original as its inner exception.
			if (string.IsNullOrEmpty(message) || string.IsNullOrEmpty(message.Trim()))
			{
				ex = exception;
			}
			else
			{
				ex = new Exception(string.Format(GetString(1318), message, exception.Message), exception);
			}
			// The version values passed here are null if InitializeVersionInfo has not run. A null
			// owner passes no window wrapper.
			TELBEZO.Util.CommonDialogs.ExceptionDialog.ShowDialog(ex, GetString(1388), Assembly.GetExecutingAssembly(), MajorVersion, BuildVersion, ProductLanguage, (owner != null) ? new TELBEZO.Util.WPF.WindowWrapper(owner) : null);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetProductTitle()
		{
			return GetString(1408);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetDataFilePath()
		{
			// The data file is looked for in the folder that holds this assembly.
			return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), DataFileName);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetDefaultText()
		{
			return GetString(1484);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string ResolvePath(string path)
		{
			// The path is lower-cased before the prefix test. It is then split on '%', and only an
			// exact three-part result is rewritten. For example "a%b%c" gives "a", "b" and "c":
			// "b" is resolved to a standards path and "c" is appended. Any other shape is returned
			// as given.
			if (path.ToLower().StartsWith(GetString(1496)))
			{
				string[] array = path.Split(new char[]
				{
					'%'
				});

				if (array.Length != 3)
				{
					return path;
				}
				return TELBEZO.Hive.Cms.Acad.Extensions.AcadApplicationExtensions.GetClientStandardsPathToAutoCAD(array[1]) + array[2];
			}
			return path;
		}
	}
}
