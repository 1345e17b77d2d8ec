/*
 * A ContentData for a resource file of a named library, with a file type and a searchable flag;
 * the three-argument constructor sets path and library and derives FileType from a property name.
 */
using System;

namespace TELBEZO.Hive.Cms.UI.Shared.Models
{
	public class ResourceFileData : ContentData
	{
		private string _libraryName;

		private ResourceFileType _fileType;

		private Boolean _isSearchable;

		public string LibraryName
		{
			get { return _libraryName; }
			set { _libraryName = value; }
		}

		public ResourceFileType FileType
		{
			get { return _fileType; }
			set { _fileType = value; }
		}

		public bool IsSearchable
		{
			get { return _isSearchable; }
			set { _isSearchable = value; }
		}

		public ResourceFileData()
		{
		}

		public ResourceFileData(string propName, string path, string libraryName)
		{
			LibraryName = libraryName;
			FilePath = path;
			// ToLower makes the name match case-insensitive, and propName must not be null. A name
			// matching neither check becomes Other.
			propName = propName.ToLower();
			if (propName == "")
			{
				FileType = ResourceFileType.Thumbnail;
				return;
			}
			if (propName == "")
			{
				FileType = ResourceFileType.UnifiedBitmap;
				return;
			}
			FileType = ResourceFileType.Other;
		}
	}
}
