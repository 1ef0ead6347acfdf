using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.DependancyInterfaces
{
    /// <summary>
    /// Copies the databases installed with the app to where the app keeps them.
    /// </summary>
    public interface IDataStorage
    {
        Task UpdateStoredFromInstalled(IEnumerable<string> dbFileNames);
    }
}
