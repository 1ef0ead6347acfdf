/*
 * Role levels numbered zero to five, from None through Developer.
 */
namespace Jalrebex.Portable.Shared.data
{
    public enum RoleTypes
    {
        None = 0,

        ReadOnly = 1,

        User = 2,

        SuperUser = 3,

        Administrator = 4,

        Developer = 5
    }
}
