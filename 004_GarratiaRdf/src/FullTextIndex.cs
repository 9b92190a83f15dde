/*
 * Keeps a word index over stored strings. Each distinct non-stop word is lowercased and interned
 * in a string tree as a term id, and the index tree holds one 8-byte key per term and handle, so
 * all handles for a term share a 4-byte prefix. A query parses a phrase into sets of patterns and
 * estimates each set's count from the index. It then takes handles from the cheapest set and
 * filters them against the other sets. Both trees take a generation number on each read and write,
 * and Save, Load and the dirty-block methods call the term tree first, then the index tree.
 */
namespace Garratia.Rdf
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;
  using System.Text.RegularExpressions;
  using System.IO;
  using Garratia.Rdf.FullText;
  using Wintellect.PowerCollections;

  public class FullTextIndex
  {
    #region Helper Classes

    /// <summary>
    /// Per-set query state: the parsed set, its count estimate, and the term ids its patterns
    /// matched.
    /// </summary>
    private class Match
    {
      public FullTextSet fts;
      public long card;
      public Set<uint> keyMatches;
    }

    #endregion

    private StringTree _terms = new StringTree();
    /// <summary>
    /// Keys are 8 bytes, the big-endian term id followed by the handle, as built in Add.
    /// </summary>
    private RBtree _index = new RBtree(1, 8);
    private bool _useStemming;

    internal StringTree Terms { get { return _terms; } }
    internal RBtree Index { get { return _index; } }

    public FullTextIndex(bool useStemming)
    {
      _useStemming = useStemming;
    }

    public void AddString(uint handle, string value, int generation)
    {
      foreach(uint term in Split(value, generation))
      {
        Add(term, handle, generation);
      }
    }

    /// <summary>
    /// Yields each matching handle once. Negated sets estimate long.MaxValue, so they sort after
    /// plain ones. If the cheapest set is itself negated, meaning every set is negated, nothing is
    /// yielded.
    /// </summary>
    public IEnumerable<uint> GetMatches(string phrase, int generation)
    {
      FullTextExpression expr = FullTextExpression.Parse(phrase);
      List<Match> matches = new List<Match>();

      foreach (FullTextSet fts in expr.Sets)
      {
        Set<uint> stemMatches = new Set<uint>();
        long card = GetCardinalityEstimate(fts, generation, stemMatches);
        // The set-level estimate returns early for negated sets without collecting term ids, so
        // their ids are gathered pattern by pattern here for the exclusion test.
        if ((fts.Options & FullTextSetOption.IsNotOneOf) != 0)
        {
          for (int i = 0; i < fts.Patterns.Count; i++) { GetCardinalityEstimate(fts.Patterns[i], generation, stemMatches); }
        }
        matches.Add(new Match { card = card, fts = fts, keyMatches = stemMatches });
      }

      matches.Sort(delegate(Match a, Match b) { return a.card.CompareTo(b.card); });

      if (matches.Count != 0 && (matches[0].fts.Options & FullTextSetOption.IsNotOneOf) == 0)
      {
        Set<uint> yielded = new Set<uint>();
        foreach (uint stem in matches[0].keyMatches)
        {
          byte[] buf = new byte[4];
          BufferUtil.SetBufferUint(buf, 0, stem);
          foreach (uint match in _index.Find(buf, 0, generation, true))
          {
            uint handle = BufferUtil.GetBufferUint(_index.GetData(match, generation), 4);

            bool isMatch = true;
            byte[] stem2 = new byte[8];
            BufferUtil.SetBufferUint(stem2, 4, handle);
            for (int i = 1; i < matches.Count && isMatch; i++)
            {
              // A set whose patterns matched more than 10 term ids is skipped and does not filter,
              // so each set costs at most 10 probes per handle.
              if (matches[i].keyMatches.Count > 10) { continue; }

              bool isNot = (matches[i].fts.Options & FullTextSetOption.IsNotOneOf) != 0;
              // A plain set starts as no match and flips on at the first of its terms found with
              // this handle; a negated set starts as a match and flips off. For a negated set {a,
              // b}, a handle indexed under b is rejected.
              isMatch = isNot;
              foreach (uint matchStem in matches[i].keyMatches)
              {
                BufferUtil.SetBufferUint(stem2, 0, matchStem);
                // Probes the full 8-byte key of term and handle; a nonzero first result means that
                // pair is in the index.
                if (_index.Find(stem2, 0, generation, false).FirstOrDefault() != 0) { isMatch = !isNot; break; }
              }
            }

            // One handle can be reached through several term ids of the first set, for example
            // through prefix matches, so repeats are dropped here.
            if (isMatch && !yielded.Contains(handle))
            {
              yielded.Add(handle);
              yield return handle;
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns the smallest set estimate. Returns long.MaxValue when the phrase has no sets or
    /// every set is negated.
    /// </summary>
    public long GetCardinalityEstimate(string phrase, int generation)
    {
      FullTextExpression expr = FullTextExpression.Parse(phrase);
      long minCardinalityEstimate = long.MaxValue;

      foreach (FullTextSet fts in expr.Sets)
      {
        minCardinalityEstimate = Math.Min(minCardinalityEstimate, GetCardinalityEstimate(fts, generation, null));
      }

      return minCardinalityEstimate;
    }

    /// <summary>
    /// Sums the pattern estimates, so a set counts as the union of its patterns; matchingKeys, when
    /// not null, collects the term ids seen.
    /// </summary>
    private long GetCardinalityEstimate(FullTextSet fts, int generation, Set<uint> matchingKeys)
    {
      if ((fts.Options & FullTextSetOption.IsNotOneOf) != 0) { return long.MaxValue; }

      long card = 0;
      for (int i = 0; i < fts.Patterns.Count; i++)
      {
        card += GetCardinalityEstimate(fts.Patterns[i], generation, matchingKeys);
      }
      return card;
    }

    private long GetCardinalityEstimate(FullTextPattern ftp, int generation, Set<uint> matchingKeys)
    {
      long card = 0;
      // The pattern is lowercased and UTF-8 encoded the same way Split interns words; the prefix
      // option lets one pattern hit several terms.
      foreach (uint match in _terms.Find(Encoding.UTF8.GetBytes(ftp.Value.ToLower()), 0, generation, (ftp.Options & FullTextPatternOption.PrefixMatch) != 0))
      {
        if (matchingKeys != null) { matchingKeys.Add(match); }

        byte[] term = new byte[4];
        BufferUtil.SetBufferUint(term, 0, match);

        uint handle, start, end;
        // Finds the first and last positions under the 4-byte term prefix. Their difference is
        // added as that term's count, and a term with no entries adds nothing.
        if (_index.Find(term, true, out handle, 0, generation, out start, true) && _index.Find(term, false, out handle, 0, generation, out end, true))
        {
          card += (end - start);
        }
      }
      return card;
    }
 

    #region Serialization

    /// <summary>
    /// Reads the header written by Save, then both trees in the same order Save wrote them.
    /// </summary>
    public void Load(Stream stream)
    {
      BinaryReader reader = new BinaryReader(stream);
      int version = reader.ReadInt32();
      bool useStemming = reader.ReadBoolean();
      _terms.Load(stream);
      _index.Load(stream);
    }

    public void Save(Stream stream)
    {
      BinaryWriter writer = new BinaryWriter(stream);
      writer.Write(0); // version
      writer.Write(_useStemming);
      _terms.Save(stream);
      _index.Save(stream);
    }

    public void InitNonBlockingWrite()
    {
      _terms.InitNonBlockingWrite();
      _index.InitNonBlockingWrite();
    }

    public void FreeDirtyBlocks()
    {
      _terms.FreeDirtyBlocks();
      _index.FreeDirtyBlocks();
    }

    public void CommitDirtyBlocks()
    {
      _terms.CommitDirtyBlocks();
      _index.CommitDirtyBlocks();
    }

    #endregion

    /// <summary>
    /// Words are runs matched by \w+, deduplicated before interning, so a string that repeats a
    /// word yields its term id once.
    /// </summary>
    private IEnumerable<uint> Split(string value, int generation)
    {
      Set<string> words = new Set<string>();

      MatchCollection matches = Regex.Matches(value, @"(\w+)");
      for (int i = 0; i < matches.Count; i++)
      {
        words.Add(matches[i].Groups[1].Value);
      }

      foreach (string word in words)
      {
        if (!FullTextStopWords.IsStopWord(word))
        {
          uint stem;
          _terms.Insert(Encoding.UTF8.GetBytes(word.ToLower()), out stem, generation);
          yield return stem;
        }
      }
    }

    /// <summary>
    /// The term id comes first so that keys group by term and, within a term, sort by handle.
    /// </summary>
    private void Add(uint term, uint handle, int generation)
    {
      byte[] buf = new byte[8];
      BufferUtil.SetBufferUint(buf, 0, term);
      BufferUtil.SetBufferUint(buf, 4, handle);

      uint bHandle;
      _index.Insert(buf, out bHandle, generation);
    }
  }
}
