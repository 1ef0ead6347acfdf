/*
 * Identifies a user by int id, logon and display name.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class UserIdentityDto
    {
        public int Identity { get; set; }

        public string Logon { get; set; }

        public string DisplayName { get; set; }
    }
}
