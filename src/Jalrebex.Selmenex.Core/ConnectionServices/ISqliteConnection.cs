/*
 * An empty interface with no members; implementing it adds no behaviour.
 */
namespace Jalrebex.Selmenex.Core.ConnectionServices
{
    public interface ISqliteConnection
    {
    }
}
