// The handler of the content details view's LoadItem event.
namespace TELBEZO.Hive.Cms.Views
{
    public delegate void LoadItemHandler(object sender, LoadItemEventArgs e);
}
