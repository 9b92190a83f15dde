using System;
using System.Collections.Generic;

namespace Garratia.Rdf
{
  /// <summary>
  /// A red/black tree for maintaining a simple, case sensitive string index.
  /// </summary>
  /// <remarks>This class is used to maintain a string table in memory while an RDF graph is being manipulated. 
  /// At various times, rather than loading a graph it will be simpler to load a string table only, especially
  /// when merging graphs. Therefor, this implements a red/black tree the case sensitive enumerator can support
  /// sequential access simply by accessing the red/black tree using a standard enumerator.</remarks>
  public class StringTree : RBtree
  {
    private DataManager _data;

    /// <summary>The index of the tree to search: 0 orders by case, 1 ignores it.</summary>
    public enum IndexType { CaseSensitive = 0, CaseInsensitive = 1 }

    public StringTree(bool includeCaseInsensitiveIndex)
      : base(includeCaseInsensitiveIndex ? 2 : 1, 4)
    {
      _data = new DataManager();
    }

    public StringTree()
      : base(1, 4)
    {
      _data = new DataManager();
    }

    public StringTree(int maxCompressionRecursion)
      : base(1, 4)
    {
      _data = new DataManager(maxCompressionRecursion);
    }

    public bool HasCaseInsensitiveIndex { get { return _root.GetLength(1) > 1; } }

    public override void Save(System.IO.Stream stream)
    {
      base.Save(stream);
      _data.Save(stream);
    }

    public override void Load(System.IO.Stream stream)
    {
      base.Load(stream);
      _data.Load(stream);
    }

    public IEnumerable<uint> EnumerateHandlesInAllocationOrder()
    {
      uint handle = (uint)_nodeSize;
      for (int i = 0; i < Count; i++)
      {
        yield return handle;
        handle += (uint)_nodeSize;
      }
    }

    public IEnumerable<uint> EnumerateHandlesInCaseInsensitiveOrder()
    {
      byte[] first = new byte[4] { 0, 0, 0, 0 };
      byte[] last = new byte[4] { 0xFF, 0xFF, 0xFF, 0xFF };
      foreach (uint part in EnumerateRange(first, true, last, true, 1, 0))
        yield return part;
    }

    protected override int Compare(byte[] key, uint nodeId, bool isPrefix, int ndx, int generation)
    {
      uint dataHandle = this.GetValue(nodeId, _dataOffset, generation);
      if (ndx == 0)
        return _data.Compare(key, dataHandle, isPrefix, true);
      else
      {
        int retval = _data.Compare(key, dataHandle, isPrefix, false);
        if (retval != 0 || isPrefix)
          return retval;
        return _data.Compare(key, dataHandle, isPrefix, true);
      }
    }

    public override bool Insert(byte[] item, out uint previous, int ndx, int generation, uint existingNode)
    {
      // need some special handling here since StringTree actually carries both case sensitive and case insensitive items
      if (!base.Insert(item, out previous, 0, generation, 0))
        return false;

      uint id = previous;  // remember id of actual data, which might possibly be different for different index patterns
      uint newbest;
      if (_root.GetLength(1) > 1 && !base.Insert(item, out newbest, 1, generation, id))
        throw new Exception("Corrupted index");

      return true;
    }

    protected override void SetData(uint nodeId, byte[] data, uint parent, int generation)
    {
      uint value;
      if (parent != 0)
        value = _data.Add(data, GetValue(parent, _dataOffset, generation));
      else
        value = _data.Add(data);
      SetValue(nodeId, _dataOffset, value, generation);
    }
    /// <summary>
    /// Retrieve the contents associated with a given node
    /// </summary>
    /// <param name="nodeId">The node we are accessing</param>
    /// <returns>The data associated with that node</returns>
    public override byte[] GetData(uint nodeId, int generation)
    {
      return _data.GetData(GetValue(nodeId, _dataOffset, generation));
    }
  }
}
