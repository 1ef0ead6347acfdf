/*
 * Contract for objects that apply a role with no arguments.
 */
namespace Jalrebex.Portable.Shared
{
    public interface IRole
    {
        void ApplyRole ();
    }
}
