// Stands for Blake.NUI.WPF.Gestures.Events: the attached TapGesture, DoubleTapGesture and HoldGesture events, raised on an
// element whose gesture support is registered, from its own TouchDown and TouchUp.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Blake.NUI.WPF.Gestures
{
    public static class Events
    {
        private static readonly TimeSpan TapTime = TimeSpan.FromMilliseconds(400);
        private static readonly TimeSpan DoubleTapTime = TimeSpan.FromMilliseconds(500);
        private static readonly TimeSpan HoldTime = TimeSpan.FromMilliseconds(1000);
        private const double TapDistance = 20;

        private class TouchStart
        {
            public Point Position;
            public DateTime Time;
        }

        private static readonly Dictionary<TouchDevice, TouchStart> touchStarts = new Dictionary<TouchDevice, TouchStart>();

        // kept on the element itself, so that nothing here holds elements alive
        private static readonly DependencyProperty IsRegisteredProperty = DependencyProperty.RegisterAttached("IsRegistered", typeof(bool), typeof(Events));
        private static readonly DependencyProperty LastTapProperty = DependencyProperty.RegisterAttached("LastTap", typeof(TouchStart), typeof(Events));

        public static readonly RoutedEvent TapGestureEvent = EventManager.RegisterRoutedEvent("TapGesture", RoutingStrategy.Bubble, typeof(GestureEventHandler), typeof(Events));
        public static readonly RoutedEvent DoubleTapGestureEvent = EventManager.RegisterRoutedEvent("DoubleTapGesture", RoutingStrategy.Bubble, typeof(GestureEventHandler), typeof(Events));
        public static readonly RoutedEvent HoldGestureEvent = EventManager.RegisterRoutedEvent("HoldGesture", RoutingStrategy.Bubble, typeof(GestureEventHandler), typeof(Events));

        public static void AddTapGestureHandler(DependencyObject d, GestureEventHandler handler) { AddHandler(d, TapGestureEvent, handler); }
        public static void RemoveTapGestureHandler(DependencyObject d, GestureEventHandler handler) { RemoveHandler(d, TapGestureEvent, handler); }
        public static void AddDoubleTapGestureHandler(DependencyObject d, GestureEventHandler handler) { AddHandler(d, DoubleTapGestureEvent, handler); }
        public static void RemoveDoubleTapGestureHandler(DependencyObject d, GestureEventHandler handler) { RemoveHandler(d, DoubleTapGestureEvent, handler); }
        public static void AddHoldGestureHandler(DependencyObject d, GestureEventHandler handler) { AddHandler(d, HoldGestureEvent, handler); }
        public static void RemoveHoldGestureHandler(DependencyObject d, GestureEventHandler handler) { RemoveHandler(d, HoldGestureEvent, handler); }

        /// <summary>
        /// Makes the element raise the gesture events from its touches.
        /// </summary>
        public static void RegisterGestureEventSupport(FrameworkElement element)
        {
            if ((bool)element.GetValue(IsRegisteredProperty))
                return;
            element.SetValue(IsRegisteredProperty, true);

            element.TouchDown += element_TouchDown;
            element.TouchUp += element_TouchUp;
        }

        private static void AddHandler(DependencyObject d, RoutedEvent routedEvent, GestureEventHandler handler)
        {
            var element = d as UIElement;
            if (element == null)
                return;

            element.AddHandler(routedEvent, handler);

            // an element that listens for gestures also makes them
            if (element is FrameworkElement)
                RegisterGestureEventSupport((FrameworkElement)element);
        }

        private static void RemoveHandler(DependencyObject d, RoutedEvent routedEvent, GestureEventHandler handler)
        {
            var element = d as UIElement;
            if (element != null)
                element.RemoveHandler(routedEvent, handler);
        }

        private static void element_TouchDown(object sender, TouchEventArgs e)
        {
            var element = (FrameworkElement)sender;
            touchStarts[e.TouchDevice] = new TouchStart { Position = e.GetTouchPoint(element).Position, Time = DateTime.Now };
        }

        private static void element_TouchUp(object sender, TouchEventArgs e)
        {
            var element = (FrameworkElement)sender;
            TouchStart start;
            if (!touchStarts.TryGetValue(e.TouchDevice, out start))
                return;
            touchStarts.Remove(e.TouchDevice);

            var up = new TouchStart { Position = e.GetTouchPoint(element).Position, Time = DateTime.Now };
            if ((up.Position - start.Position).Length > TapDistance)
                return;

            var source = e.OriginalSource as UIElement ?? element;
            if (up.Time - start.Time >= HoldTime)
            {
                source.RaiseEvent(new GestureEventArgs(HoldGestureEvent, e.TouchDevice));
                return;
            }
            if (up.Time - start.Time > TapTime)
                return;

            var lastTap = (TouchStart)element.GetValue(LastTapProperty);
            if (lastTap != null && up.Time - lastTap.Time <= DoubleTapTime
                && (up.Position - lastTap.Position).Length <= TapDistance)
            {
                element.ClearValue(LastTapProperty);
                source.RaiseEvent(new GestureEventArgs(DoubleTapGestureEvent, e.TouchDevice));
            }
            else
            {
                element.SetValue(LastTapProperty, up);
                source.RaiseEvent(new GestureEventArgs(TapGestureEvent, e.TouchDevice));
            }
        }
    }
}
