/*
 * Carries one safety conversation. It has scalar fields stored as strings, related entities as
 * DescribedEntityDto references and a collection of selected options.
 */
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Dto
{
    public class SafetyConversationDto
    {
        public int SafetyConversationId { get; set; }

        public string ConversationHeldWith { get; set; }


        public string Location { get; set; }

        public string ConversationDate { get; set; }

        public string Timezone { get; set; }

        public string ConversationResult { get; set; }



        public string SubmittedBy { get; set; }
        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }


        public string DateCreated { get; set; }



        /// <summary>
        /// Each related entity is passed as a DescribedEntityDto, not as a bare id.
        /// </summary>
        public DescribedEntityDto ConversationType { get; set; }

        public DescribedEntityDto VerificationOption { get; set; }

        public DescribedEntityDto User { get; set; }

        /// <summary>
        /// Has no initializer, so this is null until it is assigned. Callers must check for null
        /// before they enumerate it.
        /// </summary>
        public ICollection<SafetyConversationOptionDto> ConversationOptions { get; set; }


        public string ConversationInLined { get; set; }

        /// <summary>
        /// Project, ProjectDivision and Company are virtual, so a subclass can override them. The
        /// other references are not virtual.
        /// </summary>
        public virtual DescribedEntityDto Project { get; set; }

        public virtual DescribedEntityDto ProjectDivision { get; set; }

        public virtual DescribedEntityDto Company { get; set; }

        public DescribedEntityDto State { get; set; }

        /// <summary>
        /// This guid and ParentGuid are strings, so they are not parsed or checked for guid format
        /// here.
        /// </summary>
        public string SafetyConversationGuid { get; set; }

        public string ParentGuid { get; set; }
        
        public string AccompaniedBy { get; set; }

    }
}
