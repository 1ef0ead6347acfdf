/*
 * Holds one role entry: its id, a bool and a string enabled flag, the role text and any messages.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class ApplicationRoleDto
    {
        public int ApplicationRoleId { get; set; }

        public bool Enabled { get; set; }

        public string AdminEnabled { get; set; }

        public string Role { get; set; }

        public MessageDto[] Messages { get; set; }
    }
}
