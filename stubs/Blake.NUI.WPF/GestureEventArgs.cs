// Stands for Blake.NUI.WPF.Gestures.GestureEventArgs: a gesture event, with the touch that made it.
using System.Windows;
using System.Windows.Input;

namespace Blake.NUI.WPF.Gestures
{
    public delegate void GestureEventHandler(object sender, GestureEventArgs e);

    public class GestureEventArgs : RoutedEventArgs
    {
        public GestureEventArgs(RoutedEvent routedEvent, TouchDevice touchDevice)
            : base(routedEvent)
        {
            TouchDevice = touchDevice;
        }

        public TouchDevice TouchDevice { get; private set; }
    }
}
