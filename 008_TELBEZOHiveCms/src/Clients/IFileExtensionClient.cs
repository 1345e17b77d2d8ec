/*
 * Declares a client whose two methods each return file extensions as strings.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Clients
{
    public interface IFileExtensionClient
    {
        Task<List<string>> GetAsync();
        Task<List<string>> ReadFileExtensionsAsync();
    }
}
