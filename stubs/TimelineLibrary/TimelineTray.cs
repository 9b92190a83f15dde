// Stands for TimelineLibrary.TimelineTray: the timeline control. It holds the current date, shows the days around it
// on one Timeline band in localChartsCanvas, and tells when it is ready.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TimelineLibrary
{
    public class TimelineTray : UserControl
    {
        public static readonly DependencyProperty CurrentDateTimeProperty = DependencyProperty.Register("CurrentDateTime",
            typeof(DateTime), typeof(TimelineTray), new PropertyMetadata(DateTime.Now, (d, e) => ((TimelineTray)d).ReInvalidateTimeline()));

        public static readonly DependencyProperty VisibleDaysProperty = DependencyProperty.Register("VisibleDays",
            typeof(double), typeof(TimelineTray), new PropertyMetadata(7d, (d, e) => ((TimelineTray)d).ReInvalidateTimeline()));

        private readonly Timeline m_timeline;
        private List<TimelineEvent> m_events = new List<TimelineEvent>();

        public event EventHandler TimelineReady;

        public TimelineTray()
        {
            localChartsCanvas = new Grid();
            m_timeline = new Timeline(this);
            localChartsCanvas.Children.Add(m_timeline);
            Content = localChartsCanvas;

            Loaded += (s, e) =>
                {
                    ReInvalidateTimeline();
                    if (TimelineReady != null)
                        TimelineReady(this, EventArgs.Empty);
                };
        }

        /// <summary>
        /// The panel that holds the tray's Timeline bands.
        /// </summary>
        public Panel localChartsCanvas { get; private set; }

        public DateTime CurrentDateTime
        {
            get { return (DateTime)GetValue(CurrentDateTimeProperty); }
            set { SetValue(CurrentDateTimeProperty, value); }
        }

        /// <summary>
        /// How many days the tray shows, centred on the current date.
        /// </summary>
        public double VisibleDays
        {
            get { return (double)GetValue(VisibleDaysProperty); }
            set { SetValue(VisibleDaysProperty, value); }
        }

        public SelectionRange SelectionRange
        {
            get
            {
                var half = TimeSpan.FromDays(VisibleDays / 2);
                return new SelectionRange(CurrentDateTime - half, CurrentDateTime + half);
            }
        }

        public IEnumerable<TimelineEvent> Events
        {
            get { return m_events; }
        }

        /// <summary>
        /// Replaces the events shown; with gotoFirstEvent the current date moves to the earliest of them.
        /// </summary>
        public void ResetEvents(List<TimelineEvent> events, bool gotoFirstEvent)
        {
            m_events = new List<TimelineEvent>(events ?? new List<TimelineEvent>());
            if (gotoFirstEvent && m_events.Count > 0)
                CurrentDateTime = m_events.Min(e => e.StartDate);
            ReInvalidateTimeline();
        }

        /// <summary>
        /// Redraws every band.
        /// </summary>
        public void ReInvalidateTimeline()
        {
            if (m_timeline != null)
                m_timeline.ShowCurrentDatesInTimeline();
        }
    }
}
