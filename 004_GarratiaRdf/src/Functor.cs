/*
 * Models a named term with an ordered list of RdfValue arguments, whose count is its arity, plus a
 * source offset and optional metadata. It can be rebuilt from and written to an RdfSerializer
 * under the Name, Args and Offset keys. It can also be cloned and can have its RdfParameter
 * arguments replaced by query parameter values.
 */
using System.Collections.Generic;

namespace Garratia.Rdf
{
    public class Functor : IRdfSerializable
    {
        string m_Name;
        List<RdfValue> m_Args;
        FunctorMetadata m_metadata;

        public Functor(RdfSerializer serializer)
        {
            m_Name = serializer.GetAttribute<string>("Name");
            m_Args = serializer.GetListRelation<RdfValue>("Args");
            SourceOffset = serializer.GetAttribute<int>("Offset");
        }

        /// <summary>
        /// Creates arity empty slots, which callers fill through the indexer.
        /// </summary>
        public Functor(string name, int arity)
        {
            m_Name = name;
            m_Args = new List<RdfValue>(arity);
            for (int n = 0; n < arity; n++)
            {
                m_Args.Add(null);
            }
        }

        public Functor(string name, params RdfValue[] values)
        {
            m_Name = name;
            m_Args = new List<RdfValue>(values.Length);
            for (int n = 0; n < values.Length; n++)
            {
                m_Args.Add(values[n]);
            }
        }

        public void GetData(RdfSerializer serializer)
        {
            serializer.AddAttribute("Name", m_Name);
            serializer.AddRelation("Args", m_Args);
            serializer.AddAttribute("Offset", this.SourceOffset);
        }

        public FunctorMetadata Metadata
        {
            get
            {
                return m_metadata;
            }
            set
            {
                m_metadata = value;
            }
        }

        /// <summary>
        /// This is a shallow copy: argument values and Metadata are shared references and only the
        /// argument list is new, so BindParameters on the clone leaves this functor's list
        /// untouched.
        /// </summary>
        public Functor Clone()
        {
            Functor f = new Functor(Name, Arity);
            for (int n = 0; n < m_Args.Count; n++)
            {
                f.m_Args[n] = m_Args[n];
            }
            f.SourceOffset = SourceOffset;
            f.Metadata = this.Metadata;
            return f;
        }

        // Returns number of parameters bound...
        internal int BindParameters(QueryParameters parameters)
        {
            // Counts every parameter argument, whether or not a value was supplied, and replaces
            // each one in place.
            int nParams = 0;
            for (int n = 0; n < m_Args.Count; n++)
            {
                if (m_Args[n] is RdfParameter)
                {
                    nParams++;
                    RdfParameter param = (RdfParameter)m_Args[n];
                    if (parameters.ContainsKey(param.Value))
                    {
                        m_Args[n] = parameters[param.Value];
                    }
                    else
                    {
                        // A parameter named x with no supplied value becomes the variable ___x.
                        m_Args[n] = new RdfVar("___" + param.Value);
                    }
                }
            }
            return nParams;
        }

        public override string ToString()
        {
            // Produces text such as p(a b), with arguments separated by single spaces;
            // IntermediateTable compares functors by this text.
            string s = m_Name + "(";
            for (int n = 0; n < m_Args.Count; n++)
            {
                s += (n > 0 ? " " : "") + m_Args[n].ToString();
            }
            s += ")";
            return s;
        }
        public int Arity { get { return m_Args.Count; } }
        public int SourceOffset { get; set; }
        /// <summary>
        /// For example, a functor named p with two arguments has the signature p/2.
        /// </summary>
        public string Signature { get { return m_Name + "/" + m_Args.Count; } }
        public string Name { get { return m_Name; } }
        public RdfValue this[int index]
        {
            get { return m_Args[index]; }
            set { m_Args[index] = value; }
        }
    }
    /// <summary>
    /// Holds extra data for a functor: debug info plus ordering and grouping lists, both of which
    /// start empty.
    /// </summary>
    public class FunctorMetadata
    {
        public object DebugInfo;
        public List<ColumnOrderDescription> OrderBy = new List<ColumnOrderDescription>();
        public List<RdfValue> GroupBy = new List<RdfValue>();
    }
}
