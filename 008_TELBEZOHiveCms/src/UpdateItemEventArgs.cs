/*
 * Event data carrying content items; the settable Items lets handlers replace the collection.
 */
namespace TELBEZO.Hive.Cms
{
	using System;
	using System.Collections.Generic;
	using Models;


	public class UpdateItemEventArgs : EventArgs
	{
		public UpdateItemEventArgs(IEnumerable<ContentItem> items)
		{
			this.Items = items;
		}

		public IEnumerable<ContentItem> Items { get; set; }
	}
}
