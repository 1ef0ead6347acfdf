/*
 * Asynchronous load and save; both return a T, and Save takes no argument.
 */
using System.Threading.Tasks;

namespace Jalrebex.Portable.Shared
{
    public interface IStorageProvider<T>
    {
        Task<T> Load();

        Task<T> Save();
    }
}
