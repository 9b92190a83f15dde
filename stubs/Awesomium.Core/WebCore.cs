// Stands for Awesomium.Core.WebCore: starts the web core and keeps its views.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Awesomium.Core
{
    public static class WebCore
    {
        private static readonly List<WebView> views = new List<WebView>();
        private static SynchronizationContext synchronizationContext;

        public static event EventHandler<CoreShutdownEventArgs> ShuttingDown;

        public static bool IsRunning { get; private set; }

        public static IEnumerable<WebView> Views
        {
            get { lock (views) return views.ToArray(); }
        }

        /// <summary>
        /// Starts the core; its events are raised on the calling thread's synchronization context, where there is one.
        /// </summary>
        public static void Initialize(WebConfig config, bool start)
        {
            synchronizationContext = SynchronizationContext.Current;
            if (start)
                IsRunning = true;
        }

        public static WebView CreateWebView(int width, int height)
        {
            IsRunning = true;
            var view = new WebView(width, height);
            lock (views) views.Add(view);
            return view;
        }

        internal static void Remove(WebView view)
        {
            lock (views) views.Remove(view);
        }

        internal static void Raise(Action action)
        {
            if (synchronizationContext != null)
                synchronizationContext.Post(state => action(), null);
            else
                action();
        }
    }
}
