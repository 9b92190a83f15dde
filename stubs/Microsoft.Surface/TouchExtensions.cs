// Stands for Microsoft.Surface.Presentation.Input.TouchExtensions (Surface 2.0 SDK): where a touch is, relative to an element.
using System.Windows;
using System.Windows.Input;

namespace Microsoft.Surface.Presentation.Input
{
    public static class TouchExtensions
    {
        /// <summary>
        /// The centre of the touch's contact, relative to the given element.
        /// </summary>
        public static Point GetCenterPosition(this TouchDevice touchDevice, IInputElement relativeTo)
        {
            return touchDevice.GetTouchPoint(relativeTo).Position;
        }
    }
}
