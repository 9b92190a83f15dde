/*
 * Indexes byte strings held in a StringTree by chained hashing, so that Get finds the id of an
 * equal string and Remove unlinks it. Chain nodes are 8 bytes each, packed into 4096-byte buffers
 * and named by their byte position across all buffers, with id 0 kept as the end-of-chain marker.
 * Released nodes form a free list threaded through their next field. Writes made with generation 1
 * go to per-block copies that generation 1 reads see, until CommitDirtyBlocks swaps them in or
 * FreeDirtyBlocks drops them. Rehash rebuilds everything from the tree's contents once the tree
 * outgrows the table.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Garratia.Rdf
{
  /// <summary>
  /// A hash index over the strings held by a StringTree.
  /// </summary>
  public class InMemoryHashTable
  {
    /// <summary>
    /// Byte offsets within a node: the next-node link at 0 and the string id at 4, each a
    /// big-endian uint.
    /// </summary>
    protected const int NEXTNODE = 0;
    protected const int STRINGID = 4;

    protected List<byte[]> _buffers = new List<byte[]>();
    /// <summary>
    /// Parallel to _buffers: an entry stays null until a generation 1 write copies that block.
    /// </summary>
    protected List<byte[]> _writeBuffers = new List<byte[]>();
    protected int _bufferSize = 4096;  // alloc in 4K chunks
    protected int _nodeSize = 8;
    protected uint[] _hashtable;  // list of nodeids
    /// <summary>
    /// Head of the free-node list; 0 means empty, so GetNode carves out a new node instead.
    /// </summary>
    protected uint _free;
    protected int _bufferOffset;
    protected int _nodecount;
    private StringTree _tree;
    private bool _rehashEnabled = true;

    public InMemoryHashTable(StringTree tree)
    {
      _tree = tree;
      Rehash();
    }

    public int Count { get { return _nodecount; } }

    public void EnableRehash(bool set)
    {
      _rehashEnabled = set;
      // Catches up on growth skipped while rehashing was off, weighing twice the live node count
      // against the table length.
      if (set && _nodecount*2 > _hashtable.Length)
        Rehash();
    }

    public void Add(uint id, byte[] data, int generation)
    {
      // The remainder is below the table length, so the cast to int never gives a negative bucket.
      int hash = (int)(GetFnv(data) % _hashtable.Length);

      // The new node is pushed at the head of its bucket, so the newest string is met first on a
      // walk.
      uint hashentry = GetNode(generation);
      SetValue(hashentry, NEXTNODE, _hashtable[hash], generation);
      SetValue(hashentry, STRINGID, id, generation);

      _hashtable[hash] = hashentry;
      _nodecount++;
      // Growth is judged by the tree's count: with 100 buckets, the table is rebuilt once the tree
      // holds 201 strings.
      if (_tree.Count > 2L * _hashtable.Length)
        Rehash();
    }

    public void Remove(byte[] data, int generation)
    {
      int hash = (int)(GetFnv(data) % _hashtable.Length);
      // Trailer holds the previous node in the chain; 0 means the match is the head, so the bucket
      // slot itself is relinked.
      uint trailer = 0;

      // Walk the chain
      for (uint cur = _hashtable[hash]; cur != 0; cur = GetValue(cur, NEXTNODE, generation))
      {
        byte[] buf = _tree.GetData(GetValue(cur, STRINGID, generation), generation);
        if (buf.Length == data.Length)
        {
          bool aresame = true;
          for (int i = 0; i < buf.Length; i++)
          {
            if (buf[i] != data[i])
            {
              aresame = false;
              break;
            }
          }
          if (aresame)
          {
            if (trailer == 0)
              _hashtable[hash] = GetValue(cur, NEXTNODE, generation);
            else
              SetValue(trailer, NEXTNODE, GetValue(cur, NEXTNODE, generation), generation);
            // Only the first equal entry is unlinked, and its node goes on the free list for
            // GetNode to reuse.
            ReleaseNode(cur, generation);
            return;
          }
        }
        trailer = cur;
      }
    }

    public uint Get(byte[] data, int generation)
    {
      int hash = (int)(GetFnv(data) % _hashtable.Length);

      // Walk the chain
      for (uint cur = _hashtable[hash]; cur != 0; cur = GetValue(cur, NEXTNODE, generation))
      {
        uint id = GetValue(cur, STRINGID, generation);
        byte[] buf = _tree.GetData(id, generation);
        if (buf.Length == data.Length)
        {
          bool aresame = true;
          for (int i = 0; i < buf.Length; i++)
          {
            if (buf[i] != data[i])
            {
              aresame = false;
              break;
            }
          }
          if (aresame)
            return id;  // we can short circuit after first hit because the items are added in order
        }
      }
      // 0 means no string in the chain equals data.
      return 0;
    }

    private void Rehash()
    {
      if (!_rehashEnabled)
        return;
      // Sizing the table to at least the tree's count keeps the Add calls below from meeting the
      // rehash condition again, so the rebuild does not recurse.
      _hashtable = new uint[Math.Max(_tree.Count, 100)];
      _buffers = new List<byte[]>();
      _writeBuffers = new List<byte[]>(); 

      // Turn off deleted nodes collection
      _free = 0;
      _nodecount = 0;

      // Rebuild the index
      _bufferOffset = _bufferSize;
      foreach (uint id in _tree)
        Add(id, _tree.GetData(id, 0), 0);
    }

    private uint GetFnv(byte[] obj)
    {
      // 32-bit FNV-1a: each byte is XORed in, then the hash is multiplied by the FNV prime,
      // wrapping in uint.
      uint hash = 0x811C9DC5;
      for (int i = 0; i < obj.Length; i++)
      {
        hash = hash ^ (uint)obj[i];
        hash = hash * 0x1000193;
      }

      return hash;
    }

    protected uint GetNode(int generation)
    {
      uint retval = _free;
      if (retval != 0)
        _free = GetValue(_free, NEXTNODE, generation);
      else
      {
        if (_bufferOffset >= _bufferSize)
        {
          _buffers.Add(new byte[_bufferSize]);
          _writeBuffers.Add(null);
          // In the first buffer, allocation starts at 8, so ids run 8, 16, ... 4088, and 4096
          // begins the second buffer.
          _bufferOffset = _buffers.Count == 1 ? _nodeSize : 0; // node id 0 is reserved as the null node
        }
        // The id is a global byte offset: the fourth node of the second buffer is 1*4096 + 24 =
        // 4120.
        retval = (uint)((_buffers.Count - 1) * _bufferSize + _bufferOffset);
        _bufferOffset += _nodeSize;
      }

      // Clear the node to prepare it for (node) reuse
      byte[] block = GetBuffer(retval, generation);
      // Clearing ensures a reused node carries no stale link or id.
      int offset = (int)(retval % _bufferSize);
      Array.Clear(block, offset, _nodeSize);

      return retval;
    }

    protected void ReleaseNode(uint node, int generation)
    {
      SetValue(node, NEXTNODE, _free, generation);
      _free = node;
      _nodecount--;
    }

    protected void MakeWritable(uint nodeId, int generation)
    {
      int block = (int)(nodeId / _bufferSize);
      // The copy is made once per block; later generation 1 writes reuse it until it is committed
      // or freed.
      if (generation == 1 && _writeBuffers[block] == null)
      {
        _writeBuffers[block] = new byte[_buffers[block].Length];
        _buffers[block].CopyTo(_writeBuffers[block], 0);
      }
    }

    protected byte[] GetBuffer(uint nodeId, int generation)
    {
      int block = (int)(nodeId / _bufferSize);
      // Generation 0 readers keep seeing the original block while generation 1 edits collect in
      // the copy.
      if (generation == 1 && _writeBuffers[block] != null)
        return _writeBuffers[block];
      return _buffers[block];
    }

    protected uint GetValue(uint nodeId, int ndx, int generation)
    {
      return GetValue(GetBuffer(nodeId, generation), (int)(nodeId % _bufferSize), ndx);
    }

    protected uint GetValue(byte[] buf, int offset, int ndx)
    {
      // Reads four bytes big-endian: bytes 00 00 01 02 give 258.
      return (uint)(buf[offset + ndx] << 24) | (uint)(buf[offset + ndx + 1] << 16) | (uint)(buf[offset + ndx + 2] << 8) | (uint)buf[offset + ndx + 3];
    }

    protected void SetValue(uint nodeId, int ndx, uint value, int generation)
    {
      MakeWritable(nodeId, generation);
      SetValue(GetBuffer(nodeId, generation), (int)(nodeId % _bufferSize), ndx, value);
    }

    protected void SetValue(byte[] buf, int offset, int ndx, uint value)
    {
      buf[offset + ndx] = (byte)((value & 0XFF000000) >> 24);
      buf[offset + ndx + 1] = (byte)((value & 0x00FF0000) >> 16);
      buf[offset + ndx + 2] = (byte)((value & 0x0000FF00) >> 8);
      buf[offset + ndx + 3] = (byte)((value & 0x000000FF));
    }

    public virtual void InitNonBlockingWrite()
    {
    }
    public virtual void CommitDirtyBlocks()
    {
      // Copies become the live blocks; the shadow entries stay set until FreeDirtyBlocks clears
      // them.
      for (int i = 0; i < _buffers.Count; i++)
      {
        if (_writeBuffers[i] != null)
          _buffers[i] = _writeBuffers[i];
      }
    }
    public virtual void FreeDirtyBlocks()
    {
      for (int i = 0; i < _writeBuffers.Count; i++)
        _writeBuffers[i] = null;
    }

    public virtual void Save(System.IO.Stream stream)
    {
      BinaryWriter writer = new BinaryWriter(stream);
      writer.Write(_nodecount);
      writer.Write(_buffers.Count);
      for (int i = 0; i < _buffers.Count; i++)
      {
        // Only the last buffer is partly used, so it is written up to _bufferOffset, and earlier
        // ones are written whole.
        int len = i == _buffers.Count - 1 ? _bufferOffset : _bufferSize;
        writer.Write(len);
        writer.Write(_buffers[i], 0, len);
      }
      writer.Write(_hashtable.Length);
      for (int i = 0; i < _hashtable.Length; i++)
        writer.Write(_hashtable[i]);
      writer.Write(_free);
      writer.Write(_bufferOffset);
    }

    public virtual void Load(System.IO.Stream stream)
    {
      BinaryReader reader = new BinaryReader(stream);
      _nodecount = reader.ReadInt32();
      _buffers = new List<byte[]>();
      _writeBuffers = new List<byte[]>();
      int cbufs = reader.ReadInt32();
      for (int i = 0; i < cbufs; i++)
      {
        int len = reader.ReadInt32();
        // Each buffer is padded back to full size so later GetNode calls can append into the last
        // one.
        byte[] buf = new byte[_bufferSize];
        Buffer.BlockCopy(reader.ReadBytes(len), 0, buf, 0, len);
        _buffers.Add(buf);
        _writeBuffers.Add(null);
      }

      _hashtable = new uint[reader.ReadInt32()];
      for (int i = 0; i < _hashtable.Length; i++)
        _hashtable[i] = reader.ReadUInt32();

      _free = reader.ReadUInt32();
      _bufferOffset = reader.ReadInt32();
    }
  }
}
