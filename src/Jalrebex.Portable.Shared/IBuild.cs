/*
 * Contract for objects that perform a single parameterless Build step.
 */
namespace Jalrebex.Portable.Shared
{
    public interface IBuild
    {
        void Build();
    }
}
