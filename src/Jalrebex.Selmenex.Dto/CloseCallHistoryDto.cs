/*
 * Holds one history entry for a close call: the resolution state, status, owner, action taken and
 * kind of history action at that point. It also carries a message, a note and audit fields.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class CloseCallHistoryDto
    {
        /// <summary>
        /// Each of the five reference fields starts as a new DescribedEntityDto. On a fresh entry,
        /// Status.Identity therefore reads 0 and Status.Description reads null, instead of Status
        /// itself being null. A setter can still replace any of them with null, and the getter will
        /// then return null.
        /// </summary>
        private DescribedEntityDto _resolutionState = new DescribedEntityDto();

        private DescribedEntityDto _status = new DescribedEntityDto();

        private DescribedEntityDto _closeCallOwner = new DescribedEntityDto();

        private DescribedEntityDto _historyAction = new DescribedEntityDto();

        private DescribedEntityDto _actionTaken = new DescribedEntityDto();

        public int CloseCallHistoryId { get; set; }

        /// <summary>
        /// CloseCallId ties this entry to its parent close call.
        /// </summary>
        public int CloseCallId { get; set; }

        public DescribedEntityDto ResolutionState
        {
            get
            {
                return _resolutionState;
            }
            set
            {
                _resolutionState = value;
            }
        }

        public DescribedEntityDto Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

        public DescribedEntityDto CloseCallOwner
        {
            get
            {
                return _closeCallOwner;
            }
            set
            {
                _closeCallOwner = value;
            }
        }

        public DescribedEntityDto ActionTaken
        {
            get
            {
                return _actionTaken;
            }
            set
            {
                _actionTaken = value;
            }
        }

        public DescribedEntityDto HistoryAction
        {
            get
            {
                return _historyAction;
            }
            set
            {
                _historyAction = value;
            }
        }

        /// <summary>
        /// Message and Note are separate free-text fields, and neither has a default value.
        /// </summary>
        public string Message { get; set; }

        public string Note { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }
    }
}
