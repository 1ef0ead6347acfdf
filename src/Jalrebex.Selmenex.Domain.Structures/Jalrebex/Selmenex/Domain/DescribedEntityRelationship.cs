/*
 * A mutable pair of described entities, Left and Right, linked under an Identity string.
 */
namespace Jalrebex.Selmenex.Domain
{
    public class DescribedEntityRelationship : IDescribedEntityRelationship
    {
        public string Identity { get; set; }

        public IDescribedEntity Left { get; set; }

        public IDescribedEntity Right { get; set; }
    }
}
