/*
 * Carries one approval request and its contact, status, token, locale and audit fields as a data
 * contract under the shared namespace. Messages can hold several feedback entries.
 */
using System.Runtime.Serialization;

namespace Jalrebex.Selmenex.Dto
{
    [DataContract(Namespace = Global.DataContractNamespace)]
    public class UserApprovalDto
    {
        /// <summary>
        /// Only members marked DataMember are serialized under this contract, so a new property
        /// needs the attribute to reach clients.
        /// </summary>
        [DataMember]
        public int CloseCallApprovalId { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string Company { get; set; }

        [DataMember]
        public string ContactNumber { get; set; }

        [DataMember]
        public string Email { get; set; }

        /// <summary>
        /// Status is free text here, not an id or a DescribedEntityDto.
        /// </summary>
        [DataMember]
        public string Status { get; set; }

        [DataMember]
        public string Token { get; set; }

        [DataMember]
        public string Language { get; set; }

        [DataMember]
        public string Timezone { get; set; }

        [DataMember]
        public string SubmittedBy { get; set; }

        [DataMember]
        public string DateModified { get; set; }

        [DataMember]
        public string DateCreated { get; set; }

        /// <summary>
        /// An array with no initializer, so it is null unless it is assigned. Callers should check
        /// for null before they index or enumerate it.
        /// </summary>
        [DataMember]
        public MessageDto[] Messages { get; set; }

    }
}
