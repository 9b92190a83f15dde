/*
 * Turns a group of functors into a byte form that can travel as text: ClumpHelper adds a
 * projection and an optional bound-variable marker to a RemoteQueryExpression, whose ToBytes
 * writes it out and FromBytes reads it back. Reads must follow the write order exactly, since the
 * format carries counts and lengths but no tags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Wintellect.PowerCollections;

namespace Garratia.Rdf
{
    internal class ClumpHelper
    {
        /// <summary>
        /// The functors sent together; the list is kept, not copied, so later changes made by the
        /// caller show up here.
        /// </summary>
        System.Collections.Generic.List<Functor> _clump;
        internal ClumpHelper(System.Collections.Generic.List<Functor> clump)
        {
            _clump = clump;
        }
        /// <summary>
        /// The projection comes from output; when input is non-empty, a "resultset" functor leads
        /// the body with RdfUri "boundvars" first and the inputs after it, so inputs ?a and ?b give
        /// resultset(boundvars, ?a, ?b) of arity 3. The clump's functors follow, and the serialized
        /// bytes are returned as Base64.
        /// </summary>
        internal string ToSparqlQuery(Set<RdfValue> input, Set<RdfValue> output)
        {
            RemoteQueryExpression query = new RemoteQueryExpression();

            foreach (RdfValue v in output)
                query.Projection.Add(v);

            if (input.Count > 0)
            {
                Functor filter = new Functor("resultset", input.Count+1);
                filter[0] = new RdfUri("boundvars");
                int k = 1;
                foreach (RdfValue v in input)
                    filter[k++] = v;
                query.Functors.Add(filter);
            }

            for (int j = 0; j < _clump.Count; j++)
                query.Functors.Add(_clump[j]);

            return Convert.ToBase64String(query.ToBytes());
        }
        /// <summary>
        /// Collects every RdfVar argument across the clump; the set keeps each variable once even
        /// when several functors share it.
        /// </summary>
        internal Set<RdfValue> GetVars()
        {
            Set<RdfValue> vars = new Set<RdfValue>();
            for (int j = 0; j < _clump.Count; j++)
                for (int k = 0; k < _clump[j].Arity; k++)
                    if (_clump[j][k] is RdfVar)
                        vars.Add(_clump[j][k]);
            return vars;
        }
    }
    public class RemoteQueryExpression
    {
        public List<RdfValue> Projection = new List<RdfValue>();
        public List<Functor> Functors = new List<Functor>();

        /// <summary>
        /// Layout: int32 projection count, then each value; int32 functor count, then each functor.
        /// An empty expression gives 8 bytes, two int32 zeros.
        /// </summary>
        public byte[] ToBytes()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            bw.Write(Projection.Count);
            for (int j = 0; j < Projection.Count; j++)
                WriteValue(bw, Projection[j]);

            bw.Write(Functors.Count);
            for (int j = 0; j < Functors.Count; j++)
                WriteFunctor(bw, Functors[j]);

            return ms.ToArray();
        }
        /// <summary>
        /// Appends to the existing lists rather than replacing them, so a fresh instance is needed
        /// to hold only the decoded content.
        /// </summary>
        public void FromBytes(byte[] bytes)
        {
            MemoryStream ms = new MemoryStream(bytes);
            BinaryReader br = new BinaryReader(ms);

            int len = br.ReadInt32();
            for (int j = 0; j < len; j++)
                Projection.Add(ReadValue(br));

            len = br.ReadInt32();
            for (int j = 0; j < len; j++)
                Functors.Add(ReadFunctor(br));
        }
        private Functor ReadFunctor(BinaryReader br)
        {
            string name = br.ReadString();
            int arity = br.ReadInt32();
            Functor f = new Functor(name, arity);
            for (int j = 0; j < arity; j++)
                f[j] = ReadValue(br);
            return f;
        }
        private RdfValue ReadValue(BinaryReader br)
        {
            int count  = br.ReadInt32();
            byte[] arr = br.ReadBytes(count);
            return RdfValue.FromBytes(arr);
        }
        private void WriteFunctor(BinaryWriter bw, Functor f)
        {
            // Written as a length-prefixed string, matching the ReadString in ReadFunctor.
            bw.Write(f.Name);
            bw.Write(f.Arity);
            for (int j = 0; j < f.Arity; j++)
                WriteValue(bw, f[j]);
        }
        private void WriteValue(BinaryWriter bw, RdfValue v)
        {
            // Each value is prefixed with its int32 byte length so ReadValue knows how many bytes
            // to take.
            byte[] arrBytes = RdfValue.ToBytes(v);
            bw.Write(arrBytes.Length);
            bw.Write(arrBytes);
        }
    }
}
