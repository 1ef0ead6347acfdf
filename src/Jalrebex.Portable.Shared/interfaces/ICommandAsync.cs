/*
 * Awaitable command whose task yields a boolean result.
 */
using System.Threading.Tasks;

namespace Jalrebex.Portable.Shared.interfaces
{ 
    public interface ICommandAsync
{
    Task<bool> Execute();
}
}
