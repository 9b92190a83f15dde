/*
 * Checks that WebPageAnalysisProvider fetches a page asynchronously and reports its metadata
 * through GetMetadataCompleted. A local HttpListener serves an ISO-8859-1 page, and the test waits
 * on the event and checks the token, title, encoding, base URL and thumbnail.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DaldaLor.ContextPlatform.ContextProcessorService.InformationAnalysisProviders;
using Xunit;

public class WebPageAnalysisTests
{
    [Fact]
    public void GetMetadataReportsTitleEncodingAndThumbnailUnderItsToken()
    {
        // Port 0 makes the OS pick a free port, which is released for the HttpListener.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    var context = listener.GetContext();
                    // The title is encoded in ISO-8859-1, and only the meta tag declares that,
                    // because ContentType carries no charset. So é decodes correctly only if the
                    // provider reads the tag.
                    var page = Encoding.GetEncoding("iso-8859-1").GetBytes("<html><head><meta charset=\"iso-8859-1\"><title> Caf\u00e9 </title></head><body>x</body></html>");
                    context.Response.ContentType = "text/html";
                    context.Response.OutputStream.Write(page, 0, page.Length);
                    context.Response.Close();
                }
            }
            catch (HttpListenerException) { }
        }) { IsBackground = true }.Start();

        try
        {
            var provider = new WebPageAnalysisProvider();
            var done = new ManualResetEvent(false);
            GetWebPageMetadataCompletedEventArgs result = null;
            // The handler may run on another thread. The event lets the test wait until result is
            // set.
            provider.GetMetadataCompleted += (s, e) => { result = e; done.Set(); };

            var token = Guid.NewGuid();
            // The token is passed through unchanged to the event args, so a caller can match a
            // reply to its request.
            provider.GetMetadata("http://127.0.0.1:" + port + "/page", 800, 600, 256, 192, token);

            // A 30-second limit makes a missing callback fail the test instead of hanging it.
            Assert.True(done.WaitOne(30000));
            Assert.Equal(token, result.Token);
            Assert.True(result.Result.IsValid);
            // The title comes back with its surrounding spaces trimmed.
            Assert.Equal("Caf\u00e9", result.Result.DisplayName);
            Assert.Equal("iso-8859-1", result.Result.Encoding);
            // BaseURL holds the host only, without scheme, port or path.
            Assert.Equal("127.0.0.1", result.Result.BaseURL);
            Assert.NotEmpty(result.Result.ThumbnailArray);
        }
        finally
        {
            listener.Stop();
        }
    }
}
