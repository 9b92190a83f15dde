// Stands for TimelineLibrary.Timeline: one band of a timeline tray, drawn as a line with a mark and a label per event
// and the tray's current date in the middle.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TimelineLibrary
{
    public class Timeline : Canvas
    {
        private readonly TimelineTray m_tray;

        public Timeline(TimelineTray tray)
        {
            m_tray = tray;
            ClipToBounds = true;
            SizeChanged += (s, e) => ShowCurrentDatesInTimeline();
        }

        /// <summary>
        /// Redraws the band for the tray's current date and selection range.
        /// </summary>
        public void ShowCurrentDatesInTimeline()
        {
            Children.Clear();
            double width = ActualWidth, height = ActualHeight;
            if (width <= 0 || height <= 0)
                return;

            var range = m_tray.SelectionRange;
            double ticksPerPixel = (range.End - range.Start).Ticks / width;

            Children.Add(new Line { X1 = 0, X2 = width, Y1 = height / 2, Y2 = height / 2, Stroke = Brushes.Gray, StrokeThickness = 1 });

            var current = new TextBlock { Text = m_tray.CurrentDateTime.ToString("d"), FontWeight = FontWeights.Bold };
            SetLeft(current, width / 2);
            SetTop(current, 0);
            Children.Add(current);

            foreach (var timelineEvent in m_tray.Events)
            {
                if (timelineEvent.StartDate < range.Start || timelineEvent.StartDate > range.End)
                    continue;

                double x = (timelineEvent.StartDate - range.Start).Ticks / ticksPerPixel;
                Children.Add(new Line { X1 = x, X2 = x, Y1 = height / 2 - 5, Y2 = height / 2 + 5, Stroke = Brushes.Black, StrokeThickness = 2 });

                var title = new TextBlock { Text = timelineEvent.Title ?? string.Empty };
                SetLeft(title, x);
                SetTop(title, height / 2 + 6);
                Children.Add(title);
            }
        }
    }
}
