using System;
using System.Collections.Generic;

namespace Garratia.Rdf
{
  /// <summary>
  /// The classic triple store data structure.
  /// </summary>
  /// <remarks>Wraps RBTree32 and fills in required parameters to specify 3 or 4 columns and the corresponding index
  /// patterns. Note that this explicitly does not try to preserve the index patterns when serializing. Since
  /// the index patterns are defined within this wrapper class, we can save space by not serializing the index
  /// configuration data.</remarks>
  public class TripleTree : RBTree32
  {
    public TripleTree()
      : this(3)
    {
    }
    public TripleTree(int arity)
      : base(arity==3?3:6, arity)
    {
      _suppressIndexSerialization = true;
      InitIndexes(arity);
    }

    public int Arity
    {
      get
      {
        return _nodeSize == 88 ? 4 : 3;
      }
    }

    internal IEnumerable<uint[]> WalkIndex(int ndx, int generation)
    {
      using (IEnumerator<uint> e = GetEnumerator(ndx, generation))
      {
        while (e.MoveNext())
        {
          byte[] data = this.GetData(e.Current, generation);

          if (data.Length == 12)
            yield return new uint[] { BufferUtil.GetBufferUint(data, 0), BufferUtil.GetBufferUint(data, 4), BufferUtil.GetBufferUint(data, 8) };
          else if (data.Length == 16)
            yield return new uint[] { BufferUtil.GetBufferUint(data, 0), BufferUtil.GetBufferUint(data, 4), BufferUtil.GetBufferUint(data, 8), BufferUtil.GetBufferUint(data, 12) };
          else
            throw new Exception("Invalid index");
        }
      }
    }

    /// <summary>
    /// Initializes structures used to maintain quad patterns.
    /// </summary>
    /// <param name="arity">This can be 3 or 4. 3 makes a triple store. 4 makes a quad store.</param>
    public void InitIndexes(int arity)
    {
      if (arity == 3)
      {
        _indexPatterns = new int[3][];
        _indexPatterns[0] = new int[] { 0, 1, 2 };
        _indexPatterns[1] = new int[] { 1, 2, 0 };
        _indexPatterns[2] = new int[] { 2, 0, 1 };
      }
      else if (arity == 4)
      {
        _indexPatterns = new int[6][];
        _indexPatterns[0] = new int[] { 0, 1, 2, 3};  // standard SPOG
        _indexPatterns[1] = new int[] { 1, 2, 3, 0};  // POGS
        _indexPatterns[2] = new int[] { 2, 3, 0, 1 }; // OGSP: good for enumerating what triples an object is used in in within a given graph
        _indexPatterns[3] = new int[] { 3, 1, 0, 2 }; // GPSO
        _indexPatterns[4] = new int[] { 0, 2, 1, 3 }; // SOPG: good for enumerating all subject-object links within a specified graph
        _indexPatterns[5] = new int[] { 0, 3, 1, 2 }; // SGPO
      }
      else
        throw new ArgumentException("Value must be 3 or 4", "arity");
    }
  }
}
