using System;

namespace Garratia.Rdf
{
  public class RBTree24 : RBtree
  {
    protected int[][] _indexPatterns;
    protected bool _suppressIndexSerialization;

    /// <summary>
    /// Creates a serializable quad store instance with the specified index patterns.
    /// </summary>
    /// <param name="numIndexes">The number of quad variants to maintain.</param>
    /// <param name="numColumns">The number of columns in a single quad.</param>
    public RBTree24(int numIndexes, int numColumns)
      : base(numIndexes, numColumns * 4)
    {
    }

    /// <summary>
    /// Creates a quad store.
    /// </summary>
    /// <param name="numColumns">The number of columns in a single quad.</param>
    /// <param name="indexPatterns">Each integer array defines the name and priority of the columns</param>
    public RBTree24(int numColumns, int[][] indexPatterns)
      : base(indexPatterns.Length, numColumns * 4)
    {
      _indexPatterns = indexPatterns;
    }

    /// <summary>
    /// Amongst other things, provides a mechanism for enumerating entries.
    /// </summary>
    public int[][] IndexPatterns { get { return _indexPatterns; } }

    public override bool Insert(byte[] item, out uint previous, int ndx, int generation, uint existingNode)
    {
      if (!base.Insert(item, out previous, 0, generation, 0))
        return false;

      uint id = previous;  // remember id of actual data, which might possibly be different for different index patterns
      for (int rp = 1; rp < _indexPatterns.Length; rp++)
      {
        uint newbest;
        if (!base.Insert(item, out newbest, rp, generation, id))
          throw new Exception("Corrupted index");
      }
      return true;
    }

    public bool Delete(byte[] buf, int generation, out uint item)
    {
      if (!base.DeleteItemFromRange(EqualRangeTester(buf, 0, generation), true, out item, 0, generation))
        return false;

      for (int rp = 1; rp < _root.GetLength(1); rp++)
      {
        if (!base.DeleteItemFromRange(EqualRangeTester(buf, rp, generation), true, out item, rp, generation))
          throw new Exception("Corrupted index");
      }

      ReleaseNode(item, generation);
      return true;
    }

    protected override int Compare(byte[] key, uint nodeId, bool isPrefix, int ndx, int generation)
    {
      return CompareCells(key, nodeId, _indexPatterns[ndx], isPrefix, generation);
    }

    protected override int Compare(byte[] key, uint nodeId, int ndx, int generation)
    {
      return Compare(key, nodeId, false, ndx, generation);
    }

    /// <summary>
    /// Returns information about how the first buffer compares to the second.
    /// </summary>
    /// <param name="key">A byte array buffer containing the value to compare.</param>
    /// <param name="nodeId">The node containing the data to compare against</param>
    /// <param name="cellOrder">An integer array where each member specifies the column number (order: 0,1,2,3) to compare and the order of comparison. 
    /// Note that all columns need not be represented in the comparison.</param>
    /// <param name="isPrefix">If true, when comparing equality, the second buffer may be longer than the first. I.e., if the codes that are compared for 
    /// equality are the same, but the buffer for the first integer is longer than the second, the comparison will return 0. This can be used in range
    /// testers to prune a range.</param>
    /// <returns>-1 if this is less than right buffer, 0 if same and 1 if this is greater than right buffer</returns>
    private int CompareCells(byte[] key, uint nodeId, int[] cellOrder, bool isPrefix, int generation)
    {
      byte[] blockData = GetBuffer(nodeId, generation);
      int offset = (int)(nodeId % _bufferSize) + _dataOffset;

      // Walk the indexes according to the specified cell order and use this to work out how to sort the value buffers
      for (int i = 0; i < cellOrder.Length; i++)
      {
        uint left = GetValue(key, 0, cellOrder[i]*4);
        if (left == 0 && isPrefix)
          return 0;

        uint right = GetValue(blockData, offset, cellOrder[i] * 4);
        if (left < right)
          return -1;
        if (left > right)
          return 1;
      }
      return 0;
    }

    public override void Load(System.IO.Stream stream)
    {
      if (!_suppressIndexSerialization)
      {
        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
        _indexPatterns = new int[reader.ReadInt32()][];
        for (int i = 0; i < _indexPatterns.Length; i++)
        {
          _indexPatterns[i] = new int[reader.ReadInt32()];
          for (int j = 0; j < _indexPatterns[i].Length; j++)
            _indexPatterns[i][j] = reader.ReadInt32();
        }
      }
      base.Load(stream);
    }
    public override void Save(System.IO.Stream stream)
    {
      if (!_suppressIndexSerialization)
      {
        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
        writer.Write(_indexPatterns.Length);
        for (int i = 0; i < _indexPatterns.Length; i++)
        {
          writer.Write(_indexPatterns[i].Length);
          for (int j = 0; j < _indexPatterns[i].Length; j++)
            writer.Write(_indexPatterns[i][j]);
        }
      }
      base.Save(stream);
    }
  }
}
