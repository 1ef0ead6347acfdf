/*
 * A one-time Load step, which the application controller calls on each connection at startup.
 */
namespace Jalrebex.Selmenex.Core.ConnectionServices
{
    public interface ILoad
    {
        void Load();
    }
}
