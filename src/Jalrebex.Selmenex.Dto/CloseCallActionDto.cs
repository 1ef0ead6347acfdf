/*
 * Records one action taken on a close call: the due date, a note, who acted and what was done,
 * plus audit fields. CloseCallId links the action to its parent close call.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class CloseCallActionDto
    {
        public int CloseCallActionId { get; set; }

        public int CloseCallId { get; set; }

        public string DateForAction { get; set; }

        public string Note { get; set; }

        public virtual DescribedEntityDto User { get; set; }

        public virtual DescribedEntityDto ActionTaken { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }
    }
}
