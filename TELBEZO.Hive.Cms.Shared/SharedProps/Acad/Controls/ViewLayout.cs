// How a list of items (content, saved searches) is laid out on screen.
namespace TELBEZO.Hive.Cms.SharedProps.Acad.Controls
{
    public enum ViewLayout
    {
        None,
        Tile,
        List,
        Table,
        Category,
        Carousel
    }
}
