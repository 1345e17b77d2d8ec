// The handler of the content details view's LoadItem event (issue 17, slice Details).
namespace TELBEZO.Hive.Cms.Views
{
    public delegate void LoadItemHandler(object sender, LoadItemEventArgs e);
}
