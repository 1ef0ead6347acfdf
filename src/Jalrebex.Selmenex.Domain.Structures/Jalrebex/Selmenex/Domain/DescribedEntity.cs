/*
 * Adds the local IDescribedEntity interface to the shared DescribedEntity base, with no new
 * members.
 */
namespace Jalrebex.Selmenex.Domain
{
    public class DescribedEntity : Jalrebex.Portable.Shared.Structures.DescribedEntity, IDescribedEntity
    {
    }
}
