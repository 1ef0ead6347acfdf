/*
 * Pairs a boolean validity check with a Validate action.
 */
namespace Jalrebex.Portable.Shared
{
    public interface IValidate
    {
        bool IsValid();

        void Validate();
    }
}
