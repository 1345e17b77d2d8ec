/*
 * One asynchronous scan for design programs; the manager registers its finds through AddAsync.
 */
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.DesignApplication
{
    public interface IDesignApplicationScanner
    {
        Task ScanAsync();
    }
}
