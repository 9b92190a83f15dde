// Stands for Awesomium.Core.WebView: an offscreen browser view. Setting Source fetches the page in the background and,
// once it has come, raises LoadingFrameComplete for the main frame (on the thread that initialized the web core).
using System;
using System.Net;
using System.Threading.Tasks;

namespace Awesomium.Core
{
    public class WebView : IDisposable
    {
        private Uri m_source;

        internal WebView(int width, int height)
        {
            Surface = new BitmapSurface(width, height);
        }

        public event EventHandler<CrashedEventArgs> Crashed;

        public event EventHandler<FrameEventArgs> LoadingFrameComplete;

        public ISurface Surface { get; private set; }

        private bool IsDisposed { get; set; }

        public Uri Source
        {
            get { return m_source; }
            set
            {
                m_source = value;
                Task.Run(() => Load(value));
            }
        }

        private void Load(Uri url)
        {
            try
            {
                using (var client = new WebClient())
                    client.DownloadData(url);
            }
            catch (WebException)
            {
                return;
            }

            WebCore.Raise(() =>
                {
                    if (!IsDisposed && LoadingFrameComplete != null)
                        LoadingFrameComplete(this, new FrameEventArgs(url, true));
                });
        }

        public void Dispose()
        {
            IsDisposed = true;
            WebCore.Remove(this);
        }
    }
}
