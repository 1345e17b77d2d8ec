using System;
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
