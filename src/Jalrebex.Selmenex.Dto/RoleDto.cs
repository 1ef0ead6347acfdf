/*
 * Adds no members, so a role carries only what DescribedEntityDto holds, under its own type name.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class RoleDto : DescribedEntityDto
    {
    }
}
