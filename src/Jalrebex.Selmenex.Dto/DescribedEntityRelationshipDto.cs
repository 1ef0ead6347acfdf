/*
 * Extends DescribedEntityDto with the identity and description of a parent entity, so that a child
 * and its parent travel together.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class DescribedEntityRelationshipDto : DescribedEntityDto
    {
        public int ParentIdentity { get; set; }

        public string ParentDescription { get; set; }
    }
}
