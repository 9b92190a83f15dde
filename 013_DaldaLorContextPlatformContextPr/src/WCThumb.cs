/*
 * Captures a web page as a thumbnail and collects its metadata using the Awesomium engine, then
 * reports the result through the GetMetadataCompleted event. The constructor initializes the
 * process-wide WebCore. GetMetadata creates a view, sets its source and returns the view's hash
 * code at once. Loading runs asynchronously. When the main frame finishes,
 * webView_LoadingFrameComplete finds the view by URL, saves its surface to a temporary PNG file,
 * disposes the view and rescales the image with TryProcessImage. It then downloads the page twice,
 * first to detect its encoding and then to decode its content. Finally it raises the event with
 * the thumbnail bytes, title and HTML.
 */
using DaldaLor.ContextPlatform.ContextProcessorService.InformationAnalysisProviders;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Awesomium.Core;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.IO;
using HtmlAgilityPack;

/// <summary>
/// Description: WCThumb provides the ability to generate web thumbnails using Awesomium.
/// </summary>
namespace DaldaLor.ContextPlatform.ContextProcessorService.InformationAnalysisProviders
{
    internal class WCThumb : IDisposable
    {
        #region Events
        public delegate void GetMetadataCompletedEventHandler(object sender, GetWebPageMetadataCompletedEventArgs e);
        /// <summary>
        /// Raised only for a main-frame load whose view is found by URL; handlers receive the
        /// filled metadata, the loaded URL and the hash code of the captured view.
        /// </summary>
        public event GetMetadataCompletedEventHandler GetMetadataCompleted;
        #endregion

        #region Constructor
        internal WCThumb()
        {
            // The log level is set on the config object before that object is passed to
            // WebCore.Initialize.
            var config = WebConfig.Default;
            config.LogLevel = LogLevel.Verbose;
            WebCore.Initialize(config, true);
            WebCore.ShuttingDown += WebCore_ShuttingDown;
        }
        #endregion

        #region Console Events
        void WebCore_ShuttingDown(object sender, CoreShutdownEventArgs e)
        {
            // Only shows a message box; no state in this class is reset when the core shuts down.
            MessageBox.Show("WebCore is shutting down\n");
        }
        #endregion

        #region Main Method
        /// <summary>
        /// The method GetMetadata returns the following properties using the given url
        /// 1. Thumbnail
        /// </summary>
        internal void GetMetadata(Uri webPageUrl, int browserWidth, int browserHeight, int thumbnailWidth, int thumbnailHeight, Guid callId, out int hashCode)
        {
            bool isCoreRunning = WebCore.IsRunning;
            var webView = WebCore.CreateWebView(browserWidth, browserHeight);
            webView.Crashed += webView_Crashed;
            // The caller can keep this hash code to match a later GetMetadataCompleted event,
            // whose WebViewHashCode comes from the view found by URL in
            // webView_LoadingFrameComplete.
            hashCode = webView.GetHashCode();
            // Returns before the page is captured; results arrive only through
            // GetMetadataCompleted.
            ProcessWebView(webPageUrl, webView, callId);
        }
        #endregion

        #region Web View Console Events
        void webView_Crashed(object sender, CrashedEventArgs e)
        {
            MessageBox.Show("Web View crashed\n" + e.Status);
        }
        #endregion

        #region Content Parsing Methods
        internal string GetTitle(string text)
        {
            // The lookbehind and lookahead keep only the text between the opening and closing
            // title tags and allow whitespace inside them. The lazy (\s|\S)*? spans line breaks
            // and stops at the first closing tag. With no match, Value is empty, so an empty
            // string is returned. For example, "<TITLE> Home </title>" gives "Home".
            string title5 = "(?<=(<\\s*title\\s*>))((\\s|\\S)*?)(?=<\\s*\\/\\s*title\\s*>)";
            Regex TitleRegex5 = new Regex(title5, RegexOptions.IgnoreCase);
            string resultingString5 = TitleRegex5.Match(text).Value;
            return resultingString5.Trim();
        }

        private void ProcessWebView(Uri webPageUrl, WebView webView, Guid callId)
        {
            webView.Source = webPageUrl;
            // LoadingFrameComplete fires for each finished frame, and the handler acts only on
            // main-frame events.
            webView.LoadingFrameComplete += webView_LoadingFrameComplete;
        }

        /// <summary>
        /// This method takes in Thumbnail Bitmap and resize it using High Quality Bicubic
        /// </summary>
        public static Bitmap ResizeImage(Bitmap imgToResize, Size size)
        {
            try
            {
                // The new bitmap has exactly the requested size, so the source is stretched to
                // fill it with no aspect-ratio correction; the caller owns the returned bitmap.
                Bitmap b = new Bitmap(size.Width, size.Height);
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                   
                    g.DrawImage(imgToResize, 0, 0, size.Width, size.Height);
                }

                return b;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// In order to make is so that the thumbnail are the same size throughout
        /// the project. I added this method to alter the thumbnail sizes
        /// </summary>
        internal bool TryProcessImage(String path)
        {
            bool imageFound = false;

            if (File.Exists(path))
            {
                ///Creating sample image
                Image orgImage = Image.FromFile(path);
                int iHeight = orgImage.Size.Height;
                int iWidth = orgImage.Size.Width;

                // Scales the height so that the width becomes 102 pixels with the aspect ratio
                // kept, using integer division; a 1024x768 capture gives 768*102/1024 = 76.
                int newHeight = iHeight * 102 / iWidth;

                ///Creating Thumbnail with specified sizes
                Size size = new Size(102, newHeight);

                // Copies the pixels into a separate Bitmap and disposes the loaded image, so that
                // the file is no longer held open when the same path is overwritten below.
                Bitmap bmp = new Bitmap(orgImage);
                orgImage.Dispose(); //Releasing the resource of orginal picture

                ///Resizing the bitmap (thumbanil) with HighQualityBicubic algorithm
                Bitmap newBmp = ResizeImage(bmp, size);

                // Overwrites the file in JPEG format under its existing name, so later reads of
                // this path get the resized image.
                newBmp.Save(path, System.Drawing.Imaging.ImageFormat.Jpeg); //Saving
                bmp.Dispose(); // releasing the resources
                newBmp.Dispose();

                imageFound = true;
            }
            // False only when the file does not exist; failures while loading or saving are thrown
            // instead.
            return imageFound;
        }

        /// <summary>
        /// This method is the main method of getting the metadata information 
        /// using Awesomium,Htmlagilitypack technology
        /// </summary>
        void webView_LoadingFrameComplete(object sender, FrameEventArgs e)
        {

            WebPageMetadata webPageMetadata = new WebPageMetadata();

            
                // build webpagemetadata
                Uri Url = e.Url;

                // Completions of subframes are ignored, so metadata is built once per page.
                if (e.IsMainFrame)
                {
                    // get html body
                    var SrcWebViews = WebCore.Views.Where(v => v.Source == e.Url).ToList();
                    // The view is found again by comparing its Source with the loaded URL; the
                    // first match is used, and if none matches nothing is raised.
                    if (SrcWebViews.Count > 0)
                    {
                        var SrcWebView = SrcWebViews.First();

                        webPageMetadata.BaseURL = SrcWebView.Source.Host;

                        var webViewBitmapSurface = (BitmapSurface)SrcWebView.Surface;

                        // get thumbnail
                        var thumbnailFileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName()) + ".png";
                        // The surface is saved before the view is disposed below.
                        webViewBitmapSurface.SaveToPNG(thumbnailFileName);

                        var viewHashCode = SrcWebView.GetHashCode();

                        SrcWebView.Dispose();

                        TryProcessImage(thumbnailFileName);
                        WebClient web = new WebClient();

                        // need to use html agility pack to get the encoding correctly
                        string dummyResult = web.DownloadString(Url);
                        // The first download is written to a temporary file only so that
                        // HtmlAgilityPack can detect the encoding from it; the file is deleted
                        // right after loading.
                        var tempHtmlFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName()) + ".html";
                        var tempHtml = System.IO.File.CreateText(tempHtmlFile);
                        tempHtml.WriteLine(dummyResult);
                        tempHtml.Close();

                        var doc = new HtmlAgilityPack.HtmlDocument();
                        doc.DetectEncodingAndLoad(tempHtmlFile);
                        System.IO.File.Delete(tempHtmlFile);
                        var thisencoding = doc.Encoding;

                        string pageContent = string.Empty;
                        using (var htmlWC = new WebClient())
                        {
                            htmlWC.Encoding = thisencoding;
                            // The page is downloaded again as raw bytes and decoded with the
                            // detected encoding, so the title and HTML are read in that charset.
                            Byte[] result = htmlWC.DownloadData(Url);
                            pageContent = thisencoding.GetString(result);

                            // page content
                            webPageMetadata.DisplayName = GetTitle(pageContent);
                        }

                        // Needed for web view
                        webPageMetadata.HTML = pageContent;
                        // Re-encodes the same content with the detected encoding.
                        webPageMetadata.EncodedHTML = thisencoding.GetBytes(pageContent);

                        // Thumbnail
                        var fs = new FileStream(thumbnailFileName, FileMode.Open);
                        // Copies the whole rescaled image file into memory so that the file can be
                        // deleted before the event is raised.
                        var ms = new MemoryStream(Convert.ToInt32(fs.Length));
                        fs.CopyTo(ms);
                        fs.Close();
                        File.Delete(thumbnailFileName);

                        webPageMetadata.ThumbnailArray = ms.ToArray();

                        // WebName gives the encoding's standard name, such as "utf-8".
                        webPageMetadata.Encoding = thisencoding.WebName;

                        ms.Close();

                        // Webpage is valid
                        webPageMetadata.IsValid = true;

                        //Return url in argument for verification
                        var getWebPageMetadataCompletedEventArgs = new GetWebPageMetadataCompletedEventArgs(webPageMetadata, true, Url);
                        getWebPageMetadataCompletedEventArgs.WebViewHashCode = viewHashCode;

                        // With no subscribers, the metadata is built and then discarded.
                        if (GetMetadataCompleted != null)
                        {
                            GetMetadataCompleted(this, getWebPageMetadataCompletedEventArgs);

                        }
                    }
                }
        }
        #endregion

        #region IDispose
        /// <summary>
        /// Releases nothing: views are disposed after capture, and WebCore is left running.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
