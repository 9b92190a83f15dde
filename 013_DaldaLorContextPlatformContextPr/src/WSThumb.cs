/*
 * Captures a web page with the Windows Forms WebBrowser control and returns the image together
 * with the page's encoding, title and body HTML. GetWSThumb starts a worker thread and blocks
 * until it ends. On that thread, _GenerateWSThumb navigates and pumps messages until loading
 * completes. WebBrowser_DocumentCompleted then sizes the control, waits, draws it to a bitmap and
 * stores the results in shared fields. GetWSThumb reads those fields back after Join. The capture
 * can optionally be shrunk to the set thumbnail size.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// Description: WSThumb provides the ability to generate web thumbnails using 
/// the default Internet Explorer in windows.
/// </summary>
namespace DaldaLor.ContextPlatform.ContextProcessorService.InformationAnalysisProviders
{
    internal class WSThumb
    {
        /// <summary>
        /// Declare external non-CLR functions using P/Invoke and the DLLImport attribute.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage
            (IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr GetWindow(IntPtr hWnd,
                                    uint uCmd);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern int GetClassName(IntPtr hWnd,
                                            System.Text.StringBuilder lpClassName, int nMaxCount);
        /// <summary>
        /// Written on the worker thread by WebBrowser_DocumentCompleted and read by GetWSThumb only
        /// after Join, so no locking is used.
        /// </summary>
        System.Drawing.Bitmap m_bitmap = null;
        string m_Url = null;
        string m_encoding, m_body, m_displayName;
        int m_thumbnailWidth, m_thumbnailHeight, m_browserWidth, m_browserHeight;

        public WSThumb(string Url, int browserWidth, int browserHeight, int thumbnailWidth, int thumbnailHeight)
        {
            m_Url = Url;
            m_browserWidth = browserWidth;
            m_browserHeight = browserHeight;
            m_thumbnailWidth = thumbnailWidth;
            m_thumbnailHeight = thumbnailHeight;
        }

        public string Url
        {
            get { return m_Url; }
            set { m_Url = value; }
        }

        public Bitmap ThumbnailImage
        {
            get { return m_bitmap; }
        }

        public int ThumbnailWidth
        {
            get { return m_thumbnailWidth; }
            set { m_thumbnailWidth = value; }
        }
        public int ThumbnailHeight
        {
            get { return m_thumbnailHeight; }
            set { m_thumbnailHeight = value; }
        }
        public int BrowserWidth
        {
            get { return m_browserWidth; }
            set { m_browserWidth = value; }
        }
        public int BrowserHeight
        {
            get { return m_browserHeight; }
            set { m_browserHeight = value; }
        }

        /// <summary>
        /// Returns an Image of main frame from URL.
        /// </summary>
        /// <returns>Thumbnail</returns>
        public System.Drawing.Bitmap GetWSThumb(out string encoding,
            out string displayName, out string pageBody)
        {
            ThreadStart starter = _GenerateWSThumb;
            Thread t = new Thread(starter);
            // WebBrowser hosts an ActiveX control and needs a single-threaded apartment; Join
            // blocks the caller until loading and capture have finished.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();

            // m_bitmap is reset to null at the start of each run, but these text fields are not.
            encoding = m_encoding;
            displayName = m_displayName;
            pageBody = m_body;

            return m_bitmap;
        }

        /// <summary>
        /// Initialize component and create thumbnail
        /// </summary>
        private void _GenerateWSThumb()
        {
            //Create WebBrowser control
            WebBrowser webBrowser = new WebBrowser();
            webBrowser.ScriptErrorsSuppressed = true;
            webBrowser.Update();
            m_bitmap = null;
            webBrowser.Navigate(m_Url);
            //Set where ScrollBar enabled or not
            webBrowser.ScrollBarsEnabled = false;
            // The handler is attached after Navigate but is still raised, because events are
            // dispatched on this thread only while the loop below pumps messages.
            webBrowser.DocumentCompleted +=
                new WebBrowserDocumentCompletedEventHandler(WebBrowser_DocumentCompleted);

            // DoEvents pumps this thread's messages; without it, navigation would not progress and
            // ReadyState would not reach Complete.
            while (webBrowser.ReadyState != WebBrowserReadyState.Complete)
                Application.DoEvents();

            webBrowser.Dispose();
        }
        /// <summary>
        /// This is the main method to construct the thumbnail of Web Page
        /// </summary>
        private void WebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            //Get WebBrowser control
            WebBrowser webBrowser = (WebBrowser)sender;
            //Set identified size
            webBrowser.ClientSize = new Size(m_browserWidth, m_browserHeight);
            //Set where ScrollBar enabled or not
            webBrowser.ScrollBarsEnabled = false;

            // DocumentCompleted can be raised more than once for a page with frames, so an earlier
            // capture is disposed before a new one replaces it.
            if (m_bitmap != null)
                m_bitmap.Dispose();
            m_bitmap = new Bitmap(webBrowser.Bounds.Width, webBrowser.Bounds.Height);
            webBrowser.BringToFront();

            //Add sleep state for processing 
            Thread.Sleep(3000);

            // Captures the control at browser size; the three text fields are read from the same
            // document.
            webBrowser.DrawToBitmap(m_bitmap, webBrowser.Bounds);
            m_encoding = webBrowser.Document.Encoding;
            m_displayName = webBrowser.Document.Title;
            m_body = webBrowser.Document.Body.OuterHtml;
        
            // resize the image
            if(m_thumbnailHeight != 0 && m_thumbnailWidth != 0)
            {
               // When either thumbnail dimension is zero the full-size capture is kept. Otherwise
               // it is replaced by a copy of exactly the thumbnail size, without keeping the
               // aspect ratio, and the original is disposed.
               Bitmap fullBitmap = m_bitmap;
               m_bitmap = (Bitmap) fullBitmap.GetThumbnailImage(m_thumbnailWidth, m_thumbnailHeight, null, IntPtr.Zero);
               fullBitmap.Dispose();
            }
        }
    }
}
