using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TELBEZO.Hive.Cms.Shared.Models;


namespace TELBEZO.Hive.Cms.UI.Shared.Models
{
	/// <summary>
	/// Details of one catalogued design file, including its raw bytes, preview image and key-value
	/// properties.
	/// </summary>
	public class ContentData
	{
		private string _name;

		private string _filePath;

		private long _fileSizeInBytes;

		private DateTime _fileCreatedAt;

		private DateTime _fileModifiedAt;

		private byte[] _fileBytes;

		private byte[] _previewImageBytes;

		private ContentType _contentType;

		private string _localPath;

		private string _pathOfPreviewOverride;

		private object _previewImageOverride;

		private ContentCategory _category;

		private ContentProperty[] _contentProperties;

		/// <summary>
		/// Readonly and set by every constructor, so Properties is never null. Callers add items to
		/// this list rather than replacing it.
		/// </summary>
		private readonly List<ContentPropertyData> _properties;

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string FilePath
		{
			get { return _filePath; }
			set { _filePath = value; }
		}

		public long FileSizeInBytes
		{
			get { return _fileSizeInBytes; }
			set { _fileSizeInBytes = value; }
		}

		public DateTime FileCreatedAt
		{
			get { return _fileCreatedAt; }
			set { _fileCreatedAt = value; }
		}

		public DateTime FileModifiedAt
		{
			get { return _fileModifiedAt; }
			set { _fileModifiedAt = value; }
		}

		public byte[] FileBytes
		{
			get { return _fileBytes; }
			set { _fileBytes = value; }
		}

		public byte[] PreviewImageBytes
		{
			get { return _previewImageBytes; }
			set { _previewImageBytes = value; }
		}

		/// <summary>
		/// The design application the content belongs to (Revit or Acad); Unknown until set. The Revit
		/// and AutoCAD data classes set it in their constructors.
		/// </summary>
		public ContentType ContentType
		{
			get { return _contentType; }
			set { _contentType = value; }
		}

		/// <summary>
		/// Where the file is on this machine: the path set, else FilePath.
		/// </summary>
		public string LocalPath
		{
			get { return _localPath ?? _filePath; }
			set { _localPath = value; }
		}

		/// <summary>
		/// An image file to upload as the preview instead of the one made from the content; null for
		/// none.
		/// </summary>
		public string PathOfPreviewOverride
		{
			get { return _pathOfPreviewOverride; }
			set { _pathOfPreviewOverride = value; }
		}

		/// <summary>
		/// An image (a WPF BitmapSource) to upload as the preview instead of the one made from the content; null
		/// for none. Kept in memory only: it is not serialized. Typed object, so that this class loads where WPF
		/// is missing (the add-ins' web APIs take ContentData under Mono).
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public object PreviewImageOverride
		{
			get { return _previewImageOverride; }
			set { _previewImageOverride = value; }
		}

		/// <summary>
		/// The category the user filed the content under, with its type and filter values; null when
		/// none was chosen.
		/// </summary>
		public ContentCategory Category
		{
			get { return _category; }
			set { _category = value; }
		}

		/// <summary>
		/// The properties to upload with the content (type parameters, AutoCAD properties); null
		/// until set.
		/// </summary>
		public ContentProperty[] ContentProperties
		{
			get { return _contentProperties; }
			set { _contentProperties = value; }
		}

		/// <summary>
		/// Returns the live list, so changes made through it change this object.
		/// </summary>
		public List<ContentPropertyData> Properties
		{
			get { return _properties; }
		}

		public ContentData()
		{
			_properties = new List<ContentPropertyData>();
		}

		/// <summary>
		/// The byte arrays are stored as passed, and either may be null. The file size is not
		/// derived from fileBytes.
		/// </summary>
		public ContentData(string name, string filePath, long fileSizeInBytes, DateTime fileCreatedAt, DateTime fileModifiedAt, byte[] fileBytes, byte[] previewImageBytes)
		{
			_properties = new List<ContentPropertyData>();
			Name = name;
			FilePath = filePath;
			FileSizeInBytes = fileSizeInBytes;
			FileCreatedAt = fileCreatedAt;
			FileModifiedAt = fileModifiedAt;
			FileBytes = fileBytes;
			PreviewImageBytes = previewImageBytes;
		}
	}
}
