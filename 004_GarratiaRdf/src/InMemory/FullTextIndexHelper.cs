/*
 * Answers full-text queries against a packed term table: _index holds one width-byte offset per
 * term row, and each row in _data is a length byte, the term bytes, a width-byte subject count and
 * then that many width-byte subject ids. A phrase is parsed into sets of patterns. Each pattern is
 * looked up by binary search over the rows, and a set's estimate is the sum of the subject counts
 * of the rows it hits. GetMatches enumerates subjects from the cheapest set only and leaves the
 * full expression on the query context as a constraint for later filtering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Wintellect.PowerCollections;

namespace Garratia.Rdf.InMemory
{
    public class FullTextIndexHelper
    {
        /// <summary>
        /// One parsed set, with its summed estimate and the row numbers its patterns hit.
        /// </summary>
        class Match
        {
            public FullText.FullTextSet fts;
            public long card;
            public Set<int> keyMatches;
        }

        private byte[] _index;
        private byte[] _data;
        private int _width;

        public FullTextIndexHelper(byte[] data, byte[] index, int width)
        {
            _index = index;
            _data = data;
            _width = width;
        }

        /// <summary>
        /// Lazy iterator: nothing is parsed or looked up until the caller starts enumerating.
        /// </summary>
        public IEnumerable<int> GetMatches(string phrase, QueryContext parameters)
        {
            FullText.FullTextExpression fte = FullText.FullTextExpression.Parse(phrase);
            
            List<Match> sets = new List<Match>();
            foreach (FullText.FullTextSet fts in fte.Sets)
            {
                Set<int> matchingKeys = new Set<int>();
                long card = GetCardinalityEstimate(fts, matchingKeys);
                sets.Add(new Match() { card = card, fts = fts, keyMatches = matchingKeys });
            }

            // Ascending by estimate, so sets[0] is the narrowest set. A set with the IsNotOneOf
            // option estimates long.MaxValue and records no rows, so if every set has that option
            // nothing is yielded.
            sets.Sort((Match a, Match b) => { return a.card.CompareTo(b.card); });
            if (sets.Count == 0) yield break;

            foreach (int key in sets[0].keyMatches)
            {
                // subjectCount holds the row's term length byte. With width 3 and a 4-byte term,
                // the count sits at dataLoc+5 and subject i at dataLoc+5+(i+1)*3, just after the
                // count.
                int dataLoc = GetValue(_index, key * _width);
                int subjectCount = _data[dataLoc];
                int count = GetValue(_data, dataLoc + 1 + subjectCount);
                for (int i = 0; i < count; i++)
                {
                    int subject = GetValue(_data, dataLoc + 1 + subjectCount + (i + 1) * _width);
                    // The constraint is installed once, on the first subject, and only if none is
                    // set yet. Candidates come from one set only, so the caller must check each
                    // value against the whole expression.
                    if (sets.Count > 0 && parameters.MatchesConstraint == null)
                    {
                        FullText.FullTextCompiledExpression ftce = new FullText.FullTextCompiledExpression(fte);
                        parameters.MatchesConstraint = (RdfValue v) => { return CheckAllFullTextConstraints(ftce, v); };
                    }

                    yield return subject;
                }
            }
        }

        /// <summary>
        /// Only literals can satisfy a text expression; any other value fails.
        /// </summary>
        private bool CheckAllFullTextConstraints(FullText.FullTextCompiledExpression expr, RdfValue c)
        {
            if (!(c is RdfLiteral)) return false;

            return expr.IsMatch(c.Value);
        }

        /// <summary>
        /// Takes the minimum over the sets, so a phrase with no sets gives long.MaxValue.
        /// </summary>
        public long GetCardinalityEstimate(string phrase)
        {
            FullText.FullTextExpression fte = FullText.FullTextExpression.Parse(phrase);
            long minCard = long.MaxValue;
            foreach (FullText.FullTextSet fts in fte.Sets)
            {
                minCard = Math.Min(minCard, GetCardinalityEstimate(fts, null));
            }

            return minCard;
        }

        /// <summary>
        /// The patterns in one set add up. matchingKeys may be null when only the number is needed.
        /// </summary>
        private long GetCardinalityEstimate(FullText.FullTextSet fts, Set<int> matchingKeys)
        {
            if ((fts.Options & FullText.FullTextSetOption.IsNotOneOf) != 0)
            {
                return long.MaxValue;
            }

            long card = 0;
            for (int i = 0; i < fts.Patterns.Count; i++)
            {
                card += GetCardinalityEstimate(fts.Patterns[i], matchingKeys);
            }
            return card;
        }

        /// <summary>
        /// Binary search with exact comparison over rows ordered by term bytes. On a miss, low ends
        /// at the insertion point, and that row is accepted if the search bytes are a prefix of its
        /// term. nearest receives the found row or the insertion point.
        /// </summary>
        private int FindFirst(byte[] data, bool isPrefix, out int nearest)
        {
            int low = 0;
            int high = _index.Length / _width;
            while (low < high)
            {
                int mid = low + (high - low) / 2;
                int comp = CompareRow(mid, data, false);
                if (comp == 0)
                {
                    nearest = mid;
                    return mid;
                }
                else if (comp < 0)
                {
                    low = mid + 1;
                }
                else
                {
                    high = mid;
                }
            }

            nearest = low;
            if (low < _index.Length / _width && low == high && CompareRow(low, data, true) == 0) return low;
            return -1;
        }

        /// <summary>
        /// Reads a big-endian unsigned value of _width bytes. An offset past the buffer, or a width
        /// other than 2, 3 or 4, gives -1.
        /// </summary>
        private int GetValue(byte[] buf, int offset)
        {
            if (offset < buf.Length)
            {
                if (_width == 2) return (((int)buf[offset]) << 8) + (int)buf[offset + 1];
                if (_width == 3) return (((int)buf[offset]) << 16) + (((int)buf[offset + 1]) << 8) + (int)buf[offset + 2];
                if (_width == 4) return (((int)buf[offset]) << 24) + (((int)buf[offset + 1]) << 16) + (((int)buf[offset + 2]) << 8) + (int)buf[offset + 3];
            }

            return -1;
        }

        /// <summary>
        /// Compares the row's term with data byte by byte over the shorter length, then by length.
        /// Example: a row holding cat against ca gives 0 with isPrefix and 1 without; against cb it
        /// gives the negative byte difference.
        /// </summary>
        private int CompareRow(int row, byte[] data, bool isPrefix)
        {
            int offset = GetValue(_index, row * _width);
            int len = (int)_data[offset];
            for (int i = 0; i < Math.Min(data.Length, len); i++)
            {
                int diff = (int)_data[offset + 1 + i] - (int)data[i];
                if (diff != 0)
                {
                    return diff;
                }
            }

            if (isPrefix && data.Length <= len)
            {
                return 0;
            }

            return len - data.Length;
        }

        /// <summary>
        /// Matching rows lie next to each other, so the scan stops at the first following row that
        /// does not match.
        /// </summary>
        private int FindNext(int row, byte[] data, bool isPrefix)
        {
            row++;
            if (row < _index.Length / _width && CompareRow(row, data, isPrefix) == 0) return row;
            return -1;
        }

        /// <summary>
        /// Lowercases and UTF-8 encodes the pattern value, then walks the matching rows from
        /// FindFirst onward. For each row it adds that row's subject count and records its row
        /// number.
        /// </summary>
        private long GetCardinalityEstimate(FullText.FullTextPattern ftp, Set<int> matchingKeys)
        {
            long card = 0;

            int nearest;
            for (int row = FindFirst(Encoding.UTF8.GetBytes(ftp.Value.ToLower()), (ftp.Options & FullText.FullTextPatternOption.PrefixMatch) != 0, out nearest); row != -1; row = FindNext(row, Encoding.UTF8.GetBytes(ftp.Value.ToLower()), (ftp.Options & FullText.FullTextPatternOption.PrefixMatch) != 0))
            {
                if (matchingKeys != null) matchingKeys.Add(row);
                int offset = GetValue(_index, row * _width);
                int len = _data[offset];
                card += GetValue(_data, offset + 1 + len);
            }

            return card;
        }
    }
}
