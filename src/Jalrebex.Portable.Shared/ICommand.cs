/*
 * Synchronous command contract; ICommandAsync is the awaitable counterpart that returns a flag.
 */
namespace Jalrebex.Portable.Shared
{
    public interface ICommand
    {
        void Execute();
    }
}
