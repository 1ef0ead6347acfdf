/*
 * Local extension of the shared IDescribedEntity interface, adding no members.
 */
namespace Jalrebex.Selmenex.Domain
{
    public interface IDescribedEntity : Jalrebex.Portable.Shared.IDescribedEntity
    {
    }
}
