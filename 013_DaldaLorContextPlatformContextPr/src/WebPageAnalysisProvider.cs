/*
 * Gets a web page's metadata (title, encoding, HTML and a PNG thumbnail) asynchronously and
 * reports each result through GetMetadataCompleted, together with the token of its call. When
 * WCThumb can be created, requests go to it, and each completion is matched to its token by the
 * hash code of the web view that loaded the page, kept in a dictionary under a lock. Otherwise
 * every request runs WSThumb on a thread-pool task, which builds the metadata itself. Handlers of
 * the event run on whichever thread finishes the work.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

/// <summary>
/// Description: WebPageAnalysisProvider gets the metadata of web pages for the Universe. It uses WCThumb (Awesomium)
/// and, where the web core can't start, WSThumb (the default Internet Explorer in windows).
/// </summary>
namespace DaldaLor.ContextPlatform.ContextProcessorService.InformationAnalysisProviders
{
    public class WebPageAnalysisProvider : IDisposable
    {
        #region Events
        public delegate void GetMetadataCompletedEventHandler(object sender, GetWebPageMetadataCompletedEventArgs e);
        public event GetMetadataCompletedEventHandler GetMetadataCompleted;
        #endregion

        private WCThumb m_wcThumb;
        /// <summary>
        /// Maps web view hash codes to call tokens. An entry is added when a WCThumb request starts
        /// and removed when its completion arrives.
        /// </summary>
        private readonly Dictionary<int, Guid> m_tokensByWebView = new Dictionary<int, Guid>();

        #region Constructor
        public WebPageAnalysisProvider()
        {
            try
            {
                m_wcThumb = new WCThumb();
                m_wcThumb.GetMetadataCompleted += wcThumb_GetMetadataCompleted;
            }
            catch (Exception)
            {
                // If WCThumb can't be created, the provider stays usable and every request takes
                // the WSThumb path.
                m_wcThumb = null;
            }
        }
        #endregion

        #region Main Methods
        /// <summary>
        /// Starts getting the metadata of the page, in a browser of the whole primary screen's size;
        /// GetMetadataCompleted tells the result. Returns the token of the call.
        /// </summary>
        public Guid GetMetadata(string webPageUrl)
        {
            var token = Guid.NewGuid();
            // The browser is sized to the whole primary screen, for example 1920 by 1080 on such a
            // display, and the thumbnail size is passed as 0 by 0.
            var screen = Screen.PrimaryScreen.Bounds;
            GetMetadata(webPageUrl, screen.Width, screen.Height, 0, 0, token);
            return token;
        }

        /// <summary>
        /// Starts getting the metadata of the page; GetMetadataCompleted tells the result with the given token.
        /// </summary>
        public void GetMetadata(string webPageUrl, int browserWidth, int browserHeight, int thumbnailWidth, int thumbnailHeight, Guid token)
        {
            Uri url;
            // A url that isn't absolute returns without a request or an event, so the token
            // returned by the overload above never comes back in that case.
            if (!Uri.TryCreate(webPageUrl, UriKind.Absolute, out url))
                return;

            if (m_wcThumb != null)
            {
                // the completion waits for the call's token
                lock (m_tokensByWebView)
                {
                    int hashCode;
                    m_wcThumb.GetMetadata(url, browserWidth, browserHeight, thumbnailWidth, thumbnailHeight, token, out hashCode);
                    // If a later call gets the same hash code before the earlier one completes,
                    // its token replaces the earlier one and only one completion is delivered.
                    m_tokensByWebView[hashCode] = token;
                }
            }
            else
            {
                Task.Run(() => GetMetadataFromWSThumb(url, browserWidth, browserHeight, thumbnailWidth, thumbnailHeight, token));
            }
        }
        #endregion

        #region Completion
        void wcThumb_GetMetadataCompleted(object sender, GetWebPageMetadataCompletedEventArgs e)
        {
            lock (m_tokensByWebView)
            {
                Guid token;
                // Completions whose web view has no recorded token are dropped. Removing the entry
                // delivers each token at most once.
                if (!m_tokensByWebView.TryGetValue(e.WebViewHashCode, out token))
                    return;
                m_tokensByWebView.Remove(e.WebViewHashCode);
                e.Token = token;
            }
            // The event is raised after the lock is released, so handlers don't hold it.
            OnGetMetadataCompleted(e);
        }

        private void GetMetadataFromWSThumb(Uri url, int browserWidth, int browserHeight, int thumbnailWidth, int thumbnailHeight, Guid token)
        {
            string encoding, displayName, pageBody;
            var wsThumb = new WSThumb(url.ToString(), browserWidth, browserHeight, thumbnailWidth, thumbnailHeight);
            var thumbnail = wsThumb.GetWSThumb(out encoding, out displayName, out pageBody);

            // A missing encoding name falls back to UTF-8, and a missing body is encoded as an
            // empty array.
            var thisencoding = Encoding.GetEncoding(encoding ?? "utf-8");
            var webPageMetadata = new WebPageMetadata();
            webPageMetadata.BaseURL = url.Host;
            webPageMetadata.DisplayName = displayName;
            webPageMetadata.HTML = pageBody;
            webPageMetadata.EncodedHTML = thisencoding.GetBytes(pageBody ?? string.Empty);
            webPageMetadata.Encoding = thisencoding.WebName;
            if (thumbnail != null)
            {
                using (var ms = new MemoryStream())
                {
                    thumbnail.Save(ms, ImageFormat.Png);
                    webPageMetadata.ThumbnailArray = ms.ToArray();
                }
                // The bitmap is disposed once it has been saved as PNG bytes.
                thumbnail.Dispose();
            }
            // The metadata counts as valid only when a thumbnail was taken.
            webPageMetadata.IsValid = thumbnail != null;

            var e = new GetWebPageMetadataCompletedEventArgs(webPageMetadata, true, url);
            e.Token = token;
            OnGetMetadataCompleted(e);
        }

        private void OnGetMetadataCompleted(GetWebPageMetadataCompletedEventArgs e)
        {
            if (GetMetadataCompleted != null)
            {
                GetMetadataCompleted(this, e);
            }
        }
        #endregion

        #region IDispose
        public void Dispose()
        {
            // Only WCThumb is disposed here, because each WSThumb is created per request.
            if (m_wcThumb != null)
                m_wcThumb.Dispose();
        }
        #endregion
    }
}
