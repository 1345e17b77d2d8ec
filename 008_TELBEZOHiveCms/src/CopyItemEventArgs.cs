/*
 * Event arguments that carry the content item a copy event refers to. Item can still be replaced
 * after construction.
 */
using TELBEZO.Hive.Cms.Models;
using System;

namespace TELBEZO.Hive.Cms
{
    public class CopyItemEventArgs: EventArgs
    {
        private ContentItem _item;

        public CopyItemEventArgs(ContentItem item)
        {
            Item = item;
        }

        public ContentItem Item {
            get { return _item; }
            set { _item = value; }
        }

    }
}
