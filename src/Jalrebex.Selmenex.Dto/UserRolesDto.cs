/*
 * Declares no members, so an instance carries no data of its own.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class UserRolesDto
    {
    }
}
