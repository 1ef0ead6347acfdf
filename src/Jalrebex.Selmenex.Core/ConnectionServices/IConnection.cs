/*
 * Hands callers the underlying connection object of type T.
 */
namespace Jalrebex.Selmenex.Core.ConnectionServices
{
    public interface IConnection<T>
    {
        T GetConnection();
    }
}
