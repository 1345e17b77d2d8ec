/*
 * Lets a MyLibrary be selected and checked in a list by wrapping it in
 * SelectableAndCheckableDataItem.
 */
namespace TELBEZO.Hive.Cms.Models
{
    #region Using Directives

    using TELBEZO.Hive.Cms.Shared.Models;

    #endregion

    public class MyLibraryItem : SelectableAndCheckableDataItem<MyLibrary>
	{
        #region Constructors

        public MyLibraryItem()
        {
        }
            
        public MyLibraryItem(MyLibrary data) : base(data)
        {
        }

        #endregion
	}
}
