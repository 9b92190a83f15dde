using System;
using System.Collections.Generic;

namespace Garratia.Rdf
{
    public class RdfFormatterOptions
    {
        protected Dictionary<string, string> m_Namespaces = new Dictionary<string, string>();
        protected string m_BaseUri = null;
        protected bool m_PreserveBNodeIdentity = false;
        protected RdfUri m_context = "http://rdfserver.example/rdfserver#null";
   

        public Dictionary<string, string> Namespaces
        {
            get { return m_Namespaces; }
            set { m_Namespaces = value; }
        }

        public string BaseUri
        {
            get { return m_BaseUri; }
            set { m_BaseUri = value; }
        }

        public bool PreserveBNodeIdentity
        {
            get { return m_PreserveBNodeIdentity; }
            set { m_PreserveBNodeIdentity = value; }
        }

        public RdfUri Context
        {
            get { return m_context; }
            set { m_context = value; }
        }


    }

    public class RdfFormatterException : Exception
    {
        public RdfFormatterException(string message) : base(message) { }
    }
}
