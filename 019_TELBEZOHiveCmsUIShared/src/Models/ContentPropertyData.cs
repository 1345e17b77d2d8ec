
/*
 * A mutable key/value string pair for one content property; ContentData keeps a list of these in
 * Properties.
 */
namespace TELBEZO.Hive.Cms.UI.Shared.Models
{
	public class ContentPropertyData
	{
		private string _key;

		private string _value;

		public string Key
		{
			get { return _key; }
			set { _key = value; }
		}

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public ContentPropertyData()
		{
		}

		public ContentPropertyData(string key, string value)
		{
			Key = key;
			Value = value;
		}
	}
}
