/*
 * Declares structures with their fields in sequential order, so they marshal to native window and
 * monitor layouts. MONITORINFO is a class, so it is passed by reference, and it fills its cbSize
 * field with its own marshaled size.
 */
using System;
using System.Runtime.InteropServices;

namespace DaldaLor.ContextPlatform.Universe
{
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;
        public int y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MINMAXINFO
    {
        public POINT ptReserved;
        public POINT ptMaxSize;
        public POINT ptMaxPosition;
        public POINT ptMinTrackSize;
        public POINT ptMaxTrackSize;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public class MONITORINFO
    {
        /// <summary>
        /// Native calls read cbSize to know which structure version they received, so it is set
        /// when the object is constructed.
        /// </summary>
        public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
        public RECT rcMonitor = new RECT();
        public RECT rcWork = new RECT();
        public int dwFlags = 0;
    }
}
