using System.Windows;
using System.Windows.Interop;

namespace DaldaLor.ContextPlatform.Universe.Utils
{
    public static class ScreenHelper
    {
        /// <summary>
        /// The screen the window is on.
        /// </summary>
        public static System.Windows.Forms.Screen GetScreen(Window window)
        {
            return System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(window).Handle);
        }
    }
}
