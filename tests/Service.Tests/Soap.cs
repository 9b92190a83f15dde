using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Web.Services;
using System.Xml.Linq;
using System.Xml.Serialization;
using Xunit;
using Cps = DaldaLor.ContextPlatform.ContextProcessorService.ContextProcessorService;

// ForgetAll clears the whole store, so the tests of this assembly run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Service.Tests
{
    // Speaks SOAP 1.1 to the running service: arguments and results go through XmlSerializer with the service's own types.
    static class Soap
    {
        internal static readonly string Url = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("SERVICE_PORT") ?? "8642") + "/ContextProcessorService.asmx";
        internal static readonly string Ns = typeof(Cps).GetCustomAttribute<WebServiceAttribute>().Namespace;
        static readonly XNamespace S = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly Dictionary<string, XmlSerializer> Serializers = new Dictionary<string, XmlSerializer>();

        static XmlSerializer For(Type type, string name)
        {
            XmlSerializer s;
            if (!Serializers.TryGetValue(type + name, out s))
                Serializers[type + name] = s = new XmlSerializer(type, null, new Type[0], new XmlRootAttribute(name) { Namespace = Ns }, Ns);
            return s;
        }

        /// <summary>Calls a web method with name/value pairs (null values are left out); gives its response element.</summary>
        internal static XElement Call(string method, params object[] args)
        {
            var call = new XElement(XName.Get(method, Ns));
            for (int i = 0; i < args.Length; i += 2)
            {
                if (args[i + 1] == null) continue;
                var text = new StringWriter();
                For(args[i + 1].GetType(), (string)args[i]).Serialize(text, args[i + 1], new XmlSerializerNamespaces(new[] { new System.Xml.XmlQualifiedName("", Ns) }));
                call.Add(XElement.Parse(text.ToString()));
            }
            var client = new WebClient { Encoding = Encoding.UTF8 };
            client.Headers["Content-Type"] = "text/xml; charset=utf-8";
            client.Headers["SOAPAction"] = "\"" + Ns + "/" + method + "\"";
            try
            {
                return XDocument.Parse(client.UploadString(Url, new XElement(S + "Envelope", new XElement(S + "Body", call)).ToString())).Root.Element(S + "Body").Elements().First();
            }
            catch (WebException e) when (e.Response != null)
            {
                throw new Exception(new StreamReader(e.Response.GetResponseStream()).ReadToEnd(), e);
            }
        }

        /// <summary>The named result or out value; the method's result when no name is given.</summary>
        internal static T Get<T>(this XElement response, string name = null)
        {
            var e = name == null ? response.Elements().First() : response.Element(XName.Get(name, Ns));
            if (e == null) return default(T);
            return (T)For(typeof(T), e.Name.LocalName).Deserialize(e.CreateReader());
        }

        internal static bool Ok(this XElement response)
        {
            return response.Get<bool>();
        }
    }
}
