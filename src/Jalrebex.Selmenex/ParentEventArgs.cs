/*
 * Event payload carrying a parent record's id, its functional area, division, project and
 * location, and the event date and time; all are strings fixed at construction.
 */
using System;

namespace Jalrebex.Selmenex
{
    public class ParentEventArgs : EventArgs
    {
        /// <summary>
        /// The date and time parameters come after location, so callers must pass them last.
        /// </summary>
        public ParentEventArgs(
            string functionalArea,
            string parentGuid,
            string division,
            string project,
            string location,
            string eventDate,
            string eventTime)
        {
            FunctionalArea = functionalArea;
            ParentGuid = parentGuid;
            EventDate = eventDate;
            Division = division;
            Project = project;
            Location = location;
            EventTime = eventTime;
        }
        public string FunctionalArea { get; private set; }
        public string ParentGuid { get; private set; }
        public string Division { get; private set; }
        public string Project { get; private set; }
        public string Location { get; private set; }
        public string EventDate { get; private set; }
        public string EventTime { get; private set; }
    }
}
