// Stands for TimelineLibrary.TimelineEvent: one event shown on a timeline, at its start date.
using System;

namespace TimelineLibrary
{
    public class TimelineEvent
    {
        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public string Title { get; set; }
    }
}
