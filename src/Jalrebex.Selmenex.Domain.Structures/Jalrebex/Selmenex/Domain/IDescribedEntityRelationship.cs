/*
 * Contract for a named link between two described entities, Left and Right, all settable.
 */
namespace Jalrebex.Selmenex.Domain
{
    public interface IDescribedEntityRelationship
    {
        string Identity { get; set; }

        IDescribedEntity Left { get; set; }

        IDescribedEntity Right { get; set; }
    }
}
