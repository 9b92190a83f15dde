/*
 * Checks the running service over HTTP: its WSDL must offer exactly the web methods declared on
 * the service class, and a hand-built SOAP 1.1 request for Count must get a numeric answer.
 */
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Web.Services;
using System.Xml.Linq;
using Xunit;
using Cps = DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorService;

namespace Service.Tests
{
    // Needs the service started as the README says (./service start, port SERVICE_PORT or 8642).
    public class ServiceTests
    {
        /// <summary>
        /// Same address as Soap.Url: the port comes from SERVICE_PORT, or 8642 when it is unset.
        /// </summary>
        static readonly string Url = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("SERVICE_PORT") ?? "8642") + "/ContextProcessorService.asmx";
        static readonly string Ns = typeof(Cps).GetCustomAttribute<WebServiceAttribute>().Namespace;

        [Fact]
        public void WsdlListsEveryWebMethodInTheServiceNamespace()
        {
            var wsdl = XDocument.Parse(new WebClient().DownloadString(Url + "?WSDL"));
            XNamespace w = "http://schemas.xmlsoap.org/wsdl/";
            Assert.Equal(Ns, (string)wsdl.Root.Attribute("targetNamespace"));
            // Takes the operation names of the first portType and sorts them, so they compare with
            // the reflected names regardless of order.
            var offered = wsdl.Root.Elements(w + "portType").First().Elements(w + "operation").Select(o => (string)o.Attribute("name")).OrderBy(n => n);
            var written = typeof(Cps).GetMethods().Where(m => m.IsDefined(typeof(WebMethodAttribute))).Select(m => m.Name).OrderBy(n => n).ToList();
            // Fixed count of methods marked WebMethod; adding or removing one means changing 57.
            Assert.Equal(57, written.Count);
            Assert.Equal(written, offered);
        }

        [Fact]
        public void SoapCountAnswersFromTheStore()
        {
            var client = new WebClient();
            client.Headers["Content-Type"] = "text/xml; charset=utf-8";
            // The SOAPAction header is the service namespace plus /Count, wrapped in double
            // quotes.
            client.Headers["SOAPAction"] = "\"" + Ns + "/Count\"";
            string body = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><Count xmlns=\"" + Ns + "\" /></soap:Body></soap:Envelope>";
            // A SOAP fault (HTTP 500) throws here with the service's error.
            string answer = client.UploadString(Url, body);
            Assert.Matches("<CountResult>[0-9]+</CountResult>", answer);
        }
    }
}
