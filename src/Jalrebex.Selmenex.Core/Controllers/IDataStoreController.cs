/*
 * Declares one synchronous operation, UpdateStoredFromInstalled, with no arguments or result.
 */
namespace Jalrebex.Selmenex.Core.Controllers
{
    public interface IDataStoreController
    {
        void UpdateStoredFromInstalled();
    }
}
