/*
 * Carries one outgoing message: type and status references, subject and body, address fields, a
 * completion flag, the originating system name and audit fields.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class MessageHubDto
    {
        public int MessageHubId { get; set; }

        public DescribedEntityDto Type { get; set; }

        public DescribedEntityDto Status { get; set; }

        public string Body { get; set; }

        public string Subject { get; set; }

        /// <summary>
        /// Recipient, Sender, Cc and Bcc are each a single string, and this type sets no rule for
        /// putting several addresses in one of them.
        /// </summary>
        public string Recipient { get; set; }

        public string Sender { get; set; }

        public string Cc { get; set; }

        public string Bcc { get; set; }

        public bool Completed { get; set; }

        public string System { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }
    }
}
