/*
 * Holds a sparse vector of term weights, compares two vectors by cosine similarity, and
 * round-trips the vector through a Base64 string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace Garratia.Rdf.InMemory
{
    public class TermVector
    {
        private Dictionary<string, double> _weightedTerms = new Dictionary<string, double>();

        /// <summary>
        /// Format: an int count, then for each term its length-prefixed string and its double
        /// weight, as written by BinaryWriter.
        /// </summary>
        public string Save()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            
            bw.Write(_weightedTerms.Count);
            foreach (string key in _weightedTerms.Keys)
            {
                bw.Write(key);
                bw.Write(_weightedTerms[key]);
            }

            return Convert.ToBase64String(ms.ToArray());
        }

        /// <summary>
        /// Writes each term as term:weight followed by a comma, including after the last.
        /// </summary>
        public override string ToString()
        {
            StringBuilder buff = new StringBuilder();
            foreach(string key in _weightedTerms.Keys)
            {
                buff.Append(string.Format("{0}:{1},", key, _weightedTerms[key]));
            }

            return buff.ToString();
        }

        /// <summary>
        /// Reads the format Save writes. Entries are added to the current terms without clearing
        /// them, and a loaded term replaces an existing weight.
        /// </summary>
        public void Load(string ser)
        {
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(ser));
            BinaryReader br = new BinaryReader(ms);

            int len = br.ReadInt32();

            for (int i = 0; i < len; i++)
            {
                string key = br.ReadString();
                double val = br.ReadDouble();

                _weightedTerms[key] = val;
            }
        }

        /// <summary>
        /// Cosine over the union of both term sets, with a missing term counting as 0. Example:
        /// {a:1,b:1} against {a:1} gives 1 / (sqrt 2 * 1) ≈ 0.707. Empty or all-zero vectors score
        /// 0.
        /// </summary>
        public double Score(TermVector v)
        {
            double dot = 0;
            double lengthThis = 0;
            double lengthThat = 0;

            foreach(string term in v.GetTerms().Union(GetTerms()))
            {
                double w1 = GetWeight(term);
                double w2 = v.GetWeight(term);
                dot += w1 * w2;
                lengthThis += w1 * w1;
                lengthThat += w2 * w2;
            }

            if (lengthThis == 0 || lengthThat == 0) return 0;
            return dot / (Math.Sqrt(lengthThis) * Math.Sqrt(lengthThat));
        }

        /// <summary>
        /// Replaces any earlier weight for the same term.
        /// </summary>
        public void AddTerm(string term, double weight)
        {
            _weightedTerms[term] = weight;
        }

        public IEnumerable<string> GetTerms()
        {
            // Returns the live key collection, not a copy.
            return _weightedTerms.Keys;
        }

        public double GetWeight(string term)
        {
            double weight = 0;
            // A missing term gives 0.
            _weightedTerms.TryGetValue(term, out weight);
            return weight;
        }
    }
}
