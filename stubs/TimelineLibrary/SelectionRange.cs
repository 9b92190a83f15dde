// Stands for TimelineLibrary's selection range: the span of dates a timeline tray shows.
using System;

namespace TimelineLibrary
{
    public class SelectionRange
    {
        public SelectionRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; private set; }

        public DateTime End { get; private set; }
    }
}
