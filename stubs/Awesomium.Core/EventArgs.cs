// Stands for the event arguments of Awesomium.Core: a frame loaded, a view crashed, the core shutting down.
using System;

namespace Awesomium.Core
{
    public class FrameEventArgs : EventArgs
    {
        public FrameEventArgs(Uri url, bool isMainFrame)
        {
            Url = url;
            IsMainFrame = isMainFrame;
        }

        public Uri Url { get; private set; }

        public bool IsMainFrame { get; private set; }
    }

    public class CrashedEventArgs : EventArgs
    {
        public CrashedEventArgs(string status)
        {
            Status = status;
        }

        public string Status { get; private set; }
    }

    public class CoreShutdownEventArgs : EventArgs
    {
    }
}
