using System;
using System.Collections.Generic;
using TELBEZO.Hive.Cms.UI.Shared.Services.DesignServices;
using TELBEZO.Hive.Cms.UI.Shared.ViewModels;
using System.Runtime.CompilerServices;


namespace TELBEZO.Hive.Cms.UI.Shared.Models
{
	/// <summary>
	/// A running design application instance and the base URI of its API.
	/// </summary>
	public class DesignApplicationData
	{
		private DesignApplicationType _type;

		private int _version;

		private string _apiBaseUri;

		private int _processId;

		public DesignApplicationType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public int Version
		{
			get { return _version; }
			set { _version = value; }
		}

		public string ApiBaseUri
		{
			get { return _apiBaseUri; }
			set { _apiBaseUri = value; }
		}

		public int ProcessId
		{
			get { return _processId; }
			set { _processId = value; }
		}

		/// <summary>
		/// The name of the program's installation folder (e.g. "Revit 2019").
		/// </summary>
		public string Architecture { get; set; }

		/// <summary>
		/// The folder of the program's executable.
		/// </summary>
		public string Directory { get; set; }

		/// <summary>
		/// The content of the authorization file the application was found with (null when it could not be read).
		/// </summary>
		public string Authorization { get; set; }

		/// <summary>
		/// How family previews are exported from this application.
		/// </summary>
		public FamilyPreviewExportMode FamilyPreviewExportMode { get; set; }

		/// <summary>
		/// The preview formats this application can export.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public List<ExportFormatViewModel> ExportFormatItems { get; } = new List<ExportFormatViewModel>();

		/// <summary>
		/// The modules (DLLs) of interest loaded in the application's process.
		/// </summary>
		public List<DesignApplicationModuleData> Modules { get; set; } = new List<DesignApplicationModuleData>();

		/// <summary>
		/// The family template files (.rft) installed for the application.
		/// </summary>
		public List<string> FamilyTemplates { get; set; } = new List<string>();

		public DesignApplicationData()
		{
		}

		/// <summary>
		/// The parameter order, with processId before apiBaseUri, differs from the order of the
		/// properties above.
		/// </summary>
		public DesignApplicationData(DesignApplicationType type, int version, int processId, string apiBaseUri)
		{
			Type = type;
			Version = version;
			ProcessId = processId;
			ApiBaseUri = apiBaseUri;
		}

		public override string ToString()
		{
			return string.Format("", Type.ToString(), Version);
		}
	}
}
