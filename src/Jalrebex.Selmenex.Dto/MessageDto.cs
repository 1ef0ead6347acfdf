/*
 * Carries one message and its severity as plain strings. UserApprovalDto returns these as an
 * array.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class MessageDto
    {
        public string Severity { get; set; }
        public string Message { get; set; }
    }
}
