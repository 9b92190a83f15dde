/*
 * Keeps fixed-size records in buffers of 256 nodes and threads one red-black tree per index
 * through them. Each node has a 12-byte left/right/count slot per index, then data bytes that all
 * indexes share. A node id is a byte offset across all buffers, and 0 means no node. The count
 * word holds the subtree size, with its top bit as the red flag. Insert and DeleteItemFromRange
 * rebalance top-down in one pass and keep the counts current, while Find, NodeEnum and the range
 * testers search the same layout. Two root rows and copy-on-write buffers stage changes in
 * generation 1 until they are committed or dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Garratia.Rdf
{
    /// <summary>
    /// A red-black, binary tree of pointers
    /// </summary>
    public class RBtree : IEnumerable<uint>
    {
        #region private fields
            /// <summary>
            /// the left node index of a node
            /// </summary>
            protected const int LEFTNODE = 0;
            /// <summary>
            /// The right node index of a node
            /// </summary>
            protected const int RIGHTNODE = 4;
            /// <summary>
            /// The count index of a node
            /// </summary>
            protected const int COUNT = 8;

            /// <summary>
            /// The size occupied by child pointers
            /// </summary>
            protected const int METADATASIZE = 12;

            /// <summary>
            /// A high-order bit that can be used to determine if the node's
            /// color is red.  (this is normally packed into the COUNT pointer)
            /// </summary>
            private const uint REDMASK = 0x80000000;

            /// <summary>
            /// The size of each node (count*METADATASIZE and size of data)
            /// </summary>
            protected int _nodeSize = 4 * 4; //4 byte count
            /// <summary>
            /// The total number of nodes in the tree
            /// </summary>
            protected int _nodecount;

            /// <summary>
            /// The size of each buffer
            /// </summary>
            protected int _bufferSize = 4096;

            /// <summary>
            /// The offset within the node where the data section starts
            /// </summary>
            protected int _dataOffset = METADATASIZE;

            /// <summary>
            /// Roots of all the trees, or generations.  The generation separator and the
            /// root index of each tree are in index 0 and 1 for each array, respectively.
            /// </summary>
            protected uint[,] _root;
            /// <summary>
            /// Linked list of nodes that are no longer needed and can be
            /// reused for new nodes without growing the data file.
            /// </summary>
            protected uint _free;
            /// <summary>
            /// The next offset in the buffer where a node *might* be inserted.  If
            /// this is greater than the buffer size, a new buffer is appended and the
            /// offset is reset to node size.
            /// </summary>
            protected int _bufferOffset;

            /// <summary>
            /// The vector of buffers used to contain the RBTree.
            /// </summary>
            protected List<byte[]> _buffers = new List<byte[]>();
            /// <summary>
            /// Write buffers for when these buffers are in use but have yet to be committed.
            /// This is primarily used when the data is backed by something like a dataset
            /// (where changes can be made and then canceled).
            /// </summary>
            protected List<byte[]> _writeBuffers = new List<byte[]>();
        #endregion
        #region init
        /// <summary>
        /// Creates a new instance of RBTree
        /// </summary>
        /// <param name="numIndexes">
        /// The number of trees that make up this set of trees.
        /// </param>
        /// <param name="dataSize">
        /// The amount of space, in bytes, for each indexed value.
        /// </param>
        public RBtree(int numIndexes, int dataSize)
        {
            // Each node reserves one 12-byte slot (left, right, count) per index and then the
            // data. Example: 3 indexes and 12 data bytes give 3*12+12 = 48 bytes per node.
            _nodeSize = numIndexes * METADATASIZE + dataSize;
            // Every buffer holds exactly 256 nodes, so the buffer size is a multiple of the node
            // size and no node straddles two buffers; Load rejects headers that break this.
            _bufferSize = 256 * _nodeSize;
            // Starting at the full buffer size makes the first GetNode call append the first
            // buffer.
            _bufferOffset = _bufferSize;
            // Data starts after all index slots, so every index shares the same data bytes and
            // only its own slot differs. With 3 indexes the data begins at byte 36 of the node.
            _dataOffset = numIndexes * METADATASIZE;
            // Row 0 holds the committed root of each index and row 1 the draft roots used when
            // generation is 1; every access is _root[generation, index].
            _root = new uint[2,numIndexes];
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Saves the metadata for this B-tree (pointers and index)
        /// </summary>
        /// <param name="stream">the stream to write to</param>
        public virtual void Save(Stream stream)
        {
            // Writes the header, the committed roots, the buffers and the allocator state in this
            // order, and Load reads them back in the same order, so the two must change together.
            // The writer is not closed, so the stream stays open for the caller.
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_nodeSize);
            writer.Write(_bufferSize);
            writer.Write(_dataOffset);
            writer.Write(_nodecount);
            // Only row 0 is saved, so draft roots and write buffers are not written unless
            // CommitDirtyBlocks has copied them over first.
            writer.Write(_root.GetLength(1));
            for (int i = 0; i < _root.GetLength(1); i++)
            {
                writer.Write(_root[0,i]);
            }
            writer.Write(_buffers.Count);
            for (int i = 0; i < _buffers.Count; i++)
            {
                // The last buffer is written only up to _bufferOffset, the end of the nodes handed
                // out so far; earlier buffers are written whole. Example: with 48-byte nodes and 5
                // nodes in a second buffer, its length is 240.
                int len = i == _buffers.Count - 1 ? _bufferOffset : _bufferSize;
                writer.Write(len);
                writer.Write(_buffers[i], 0, len);
            }
            // The free list head and the next-node offset come last, so allocation after Load
            // continues where the saved tree left off.
            writer.Write(_free);
            writer.Write(_bufferOffset);
        }
        /// <summary>
        /// Loads the metadata for this b-tree (pointers and index)
        /// </summary>
        /// <param name="stream">that stream to read from</param>
        public virtual void Load(Stream stream)
        {
            // The header is read into locals and checked before any field is assigned, so a
            // rejected header leaves the current tree as it was.
            BinaryReader reader = new BinaryReader(stream);
            int nodeSize = reader.ReadInt32();
            int bufferSize = reader.ReadInt32();
            int dataOffset = reader.ReadInt32();
            int nodecount = reader.ReadInt32();
            int numIndexes = reader.ReadInt32();
            // A valid header has whole nodes per buffer, data that starts inside a node, and room
            // for one 12-byte slot per index before the data. Example: nodeSize 48, bufferSize
            // 12288 and dataOffset 36 allow at most 3 indexes.
            if (nodeSize <= 0 || bufferSize < nodeSize || bufferSize % nodeSize != 0
                || dataOffset < 0 || dataOffset > nodeSize || nodecount < 0
                || numIndexes < 0 || numIndexes > dataOffset / METADATASIZE)
            {
                throw new InvalidDataException("Invalid tree metadata.");
            }
            _nodeSize = nodeSize;
            _bufferSize = bufferSize;
            _dataOffset = dataOffset;
            _nodecount = nodecount;
            // The draft row stays at zero; InitNonBlockingWrite copies the loaded roots into it
            // before generation 1 is used.
            _root = new uint[2,numIndexes];
            for (int i = 0; i < _root.GetLength(1); i++)
            {
                _root[0,i] = reader.ReadUInt32();
            }
            _buffers = new List<byte[]>();
            _writeBuffers = new List<byte[]>();
            int numbufs = reader.ReadInt32();
            if (numbufs < 0)
            {
                throw new InvalidDataException("Invalid buffer count.");
            }
            for (int i = 0; i < numbufs; i++)
            {
                int len = reader.ReadInt32();
                // A stored length may be shorter than a buffer, as the saved last buffer usually
                // is, but never longer.
                if (len < 0 || len > _bufferSize)
                {
                    throw new InvalidDataException("Invalid buffer length.");
                }
                // ReadBytes returns fewer bytes at the end of the stream instead of throwing, so a
                // short read is turned into an exception here.
                byte[] data = reader.ReadBytes(len);
                if (data.Length != len)
                {
                    throw new EndOfStreamException();
                }
                // Each buffer is padded back to full size with zeros, so offsets computed from the
                // buffer size stay inside the array and later nodes can be appended.
                byte[] buf = new byte[_bufferSize];
                Array.Copy(data, 0, buf, 0, len);
                _buffers.Add(buf);
                // One null write buffer per loaded buffer lets MakeWritable and GetBuffer index
                // both lists with the same buffer number.
                _writeBuffers.Add(null);;
            }
            _free = reader.ReadUInt32();
            // The offset may equal the buffer size, which only means the next GetNode appends a
            // new buffer.
            int bufferOffset = reader.ReadInt32();
            if (bufferOffset < 0 || bufferOffset > _bufferSize)
            {
                throw new InvalidDataException("Invalid buffer offset.");
            }
            _bufferOffset = bufferOffset;
        }
        /// <summary>
        /// Returns an enumerator on all items in this b-tree.
        /// </summary>
        /// <returns>the enumerator</returns>
        public IEnumerator<uint> GetEnumerator()
        {
            // Walks index 0 in the committed generation in key order, with a tester that accepts
            // every node.
            return new NodeEnum(this, new RangeTester(EntireRangeTester));
        }
        
        /// <summary>
        /// Returns an enumerator on all items in this b-tree.
        /// </summary>
        /// <param name="ndx">the index</param>
        /// <param name="generation">the generation</param>
        /// <returns>the enumerator</returns>
        public IEnumerator<uint> GetEnumerator(int ndx, int generation)
        {
            // The same full walk for any index and generation; with generation 1 it reads the
            // draft roots and buffers.
            return new NodeEnum(this, new RangeTester(EntireRangeTester), ndx, generation);
        }
        /// <summary>
        /// Enumerator on all items in the b-tree
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Finds the node that matches the specified key, and returns the matched node in
        /// the nodeId reference parameter.
        /// </summary>
        /// <param name="key">the bytes that should be compared</param>
        /// <param name="findFirst">true if the first matching node should be returned, 
        /// false for the last matching node.</param>
        /// <param name="nodeId">returns the node that matches the specified key</param>
        /// <returns>true if the node was found</returns>
        public bool Find(byte[] key, bool findFirst, out uint nodeId)
        {
            uint itemIndex;
            // This overload searches index 0 in generation 0 and matches by prefix, so a key
            // shorter than the data finds a record that starts with it.
            return Find(key, findFirst, out nodeId, 0, 0, out itemIndex, true);
        }

        /// <summary>
        /// Finds the node that matches the specified key, and returns the matched node in
        /// the nodeId reference parameter.
        /// </summary>
        /// <param name="key">the bytes that should be compared</param>
        /// <param name="findFirst">true if the first matching node should be returned,  false for the last matching node.</param>
        /// <param name="nodeId">returns the node that matches the specified key</param>
        /// <param name="isPrefix">wheter the comparison is a prefix or exact</param>
        /// <returns>true if the node was found</returns>
        public bool Find(byte[] key, bool findFirst, out uint nodeId, bool isPrefix)
        {
            uint itemIndex;
            // Searches index 0 in generation 0 with the chosen matching; the position output is
            // discarded.
            return Find(key, findFirst, out nodeId, 0, 0, out itemIndex, isPrefix);
        }

        /// <summary>
        /// Root node of one index in one generation; 0 means that tree is empty.
        /// </summary>
        private uint GetRoot(int generation, int index)
        {
            return _root[generation, index];
        }

        /// <summary>
        /// With generation 1 only row 1 changes, and the committed root in row 0 stays untouched
        /// until CommitDirtyBlocks copies row 1 over it.
        /// </summary>
        private void SetRoot(int generation, int index, uint root)
        {
            _root[generation, index] = root;
        }
        /// <summary>
        /// Returns the list of nodes whose values match the specified key
        /// </summary>
        /// <param name="key">the key to search for</param>
        /// <param name="ndx">the tree index</param>
        /// <param name="generation">the generation to search</param>
        /// <returns>the list of nodes</returns>
        public IEnumerable<uint> Find(byte[] key, int ndx, int generation, bool isPrefix)
        {
            // The tester compares the key with each node, so the enumerator visits only the
            // contiguous run of matching nodes in key order. The returned object is also its own
            // enumerator, so one pass consumes it.
            return new NodeEnum(this, EqualRangeTester(key, ndx, generation, isPrefix), ndx, generation);

        }

        /// <summary>
        /// Returns a value dictating whether the searched for item was found, and an item index
        /// </summary>
        /// <param name="key"></param>
        /// <param name="findFirst"></param>
        /// <param name="nodeId"></param>
        /// <param name="ndx"></param>
        /// <param name="generation"></param>
        /// <param name="itemIndex"></param>
        /// <returns></returns>
        public bool Find(byte[] key, bool findFirst, out uint nodeId, int ndx, int generation, out uint itemIndex, bool isPrefix)
        {
            // Starts at the root of the chosen index and generation; an empty tree skips the loop
            // and reports no match.
            uint p = GetRoot(generation, ndx); //the iterator pointer/child
            uint match = 0;
            uint count = 0;
            while (p != 0)
            {
                // Compare gives the sign of key minus node: negative means the key sorts before p
                // and the search goes left, positive means it sorts after and the search goes
                // right.
                int cmp = Compare(key, p, isPrefix, ndx, generation);
                if (cmp < 0)
                {
                    p = GetValue(p + (uint)(ndx * METADATASIZE), LEFTNODE, generation);
                }
                else if (cmp > 0)
                {
                    // Moving right past p adds to count, which is what itemIndex receives after
                    // the loop.
                    uint left = GetValue(p + (uint)(ndx * METADATASIZE), LEFTNODE, generation);
                    if (left != 0)
                    {
                        count += GetCount(left + (uint)(ndx * METADATASIZE), generation) + 1;
                    }
                    else
                    {
                        count++;
                    }
                    p = GetValue(p + (uint)(ndx * METADATASIZE), RIGHTNODE, generation);
                }
                else
                {
                    // A match is recorded but the descent goes on. Insert never stores exact
                    // duplicates, yet several nodes can share a prefix, so the search keeps going
                    // left for the first match or right for the last, and match ends as the
                    // outermost one.
                    match = p;
                    uint left = GetValue(p + (uint)(ndx * METADATASIZE), LEFTNODE, generation);
                    if (left != 0)
                    {
                        itemIndex = count + GetCount(left + (uint)(ndx * METADATASIZE), generation);
                    }
                    else
                    {
                        itemIndex = count;
                    }
                    if (findFirst)
                    {
                        p = GetValue(p + (uint)(ndx * METADATASIZE), LEFTNODE, generation);
                    }
                    else
                    {
                        p = GetValue(p + (uint)(ndx * METADATASIZE), RIGHTNODE, generation);
                        if (left != 0)
                        {
                            count += GetCount(left + (uint)(ndx * METADATASIZE), generation) + 1;
                        }
                        else
                        {
                            count++;
                        }
                    }
                }
            }
            // itemIndex is taken from count after the loop, whether or not anything matched.
            itemIndex = count;
            // nodeId is 0 when nothing matched, which is also the id that means no node.
            if (match != 0)
            {
                nodeId = match;
                return true;
            }
            else
            {
                nodeId = 0;
                return false;
            }
        }
        /// <summary>
        /// The number of items in this tree or collection
        /// </summary>
        public int Count { get { return _nodecount; } }

        /// <summary>
        /// Adds an item to the collection.  If the item already exists, returns a reference
        /// to the original item in the 'previous' out parameter and returns false.
        /// </summary>
        /// <param name="item">the item to add</param>
        /// <param name="previous">a reference to the original item in the list with the matching key</param>
        /// <param name="generation">the generation of the tree being inserted</param>
        /// <returns>false if the item is NOT added</returns>
        public bool Insert(byte[] item, out uint previous, int generation)
        {
            // Inserts into index 0 and always allocates a new node; other indexes link that same
            // node through the full overload by passing it as existingNode.
            return Insert(item, out previous, 0, generation, 0);
        }

        /// <summary>
        /// Initializes the b-tree for a non-blocking write operation.
        /// </summary>
        public virtual void InitNonBlockingWrite()
        {
            // Starts a draft: the generation-1 roots begin as copies of the committed ones, so
            // generation-1 reads see the committed tree until something changes. Call this before
            // any generation-1 operation, and again after FreeDirtyBlocks, which zeroes the draft
            // roots.
            for (int i = 0; i < _root.GetLength(1); i++)
            {
                _root[1, i] = _root[0, i];
            }
        }

        /// <summary>
        /// Applies the changes to the root node of the b-tree and writes all dirty
        /// blocks to the permanent store
        /// </summary>
        public virtual void CommitDirtyBlocks()
        {
            // Each buffer that was copied for the draft replaces its committed buffer; buffers
            // whose write entry is null stay as they are.
            for (int i = 0; i < _buffers.Count; i++)
            {
                if (_writeBuffers[i] != null)
                {
                    _buffers[i] = _writeBuffers[i];
                    _writeBuffers[i] = null;
                }
            }

            // Roots are published after the buffers, so row 0 never points at draft nodes whose
            // buffer has not been swapped in yet.
            for (int i = 0; i < _root.GetLength(1); i++)
            {
                _root[0, i] = _root[1, i];
            }
        }

        /// <summary>
        /// Deletes all pending changes
        /// </summary>
        public virtual void FreeDirtyBlocks()
        {
            // Dropping the write buffers discards every node change staged through MakeWritable in
            // generation 1.
            for (int i = 0; i < _writeBuffers.Count; i++)
            {
                _writeBuffers[i] = null;
            }

            // Draft roots become 0, so generation 1 looks empty until InitNonBlockingWrite runs
            // again. _nodecount, _free and _bufferOffset are not touched here.
            for (int i = 0; i < _root.GetLength(1); i++)
            {
                _root[1, i] = 0;
            }
        }
        #endregion

        #region RBtree Delete/Insertion
        /// <summary>
        /// Deletes an item in the specified range from the collection.
        /// </summary>
        /// <param name="rangeTester"></param>
        /// <param name="deleteFirst"></param>
        /// <param name="item">the item removed if successful</param>
        /// <param name="ndx">the index of the tree</param>
        /// <param name="generation">the generation to process</param>
        /// <returns>true if the item was deleted</returns>
        public virtual bool DeleteItemFromRange(RangeTester rangeTester, bool deleteFirst, out uint item, 
            int ndx, int generation)
        {
            // An empty tree has nothing to remove; item is 0 and nothing is written.
            if (GetRoot(generation, ndx) == 0)
            {
                item = 0;
                return false;
            }
            // Top-down deletion: before stepping below a node, the walk makes that node red or
            // gives it a red child, so unlinking the last node reached leaves black heights intact
            // and no upward pass is needed. Every node passed has its count lowered in advance and
            // is pushed on nodeStack, which thus holds the root-to-p path.
            uint parent, grandparent, greatGrandParent, p, f;
            uint[] nodeStack = GetNodeStack();
            int nodeStackSize = 0;
            bool reachedLeaf = false;

            p = GetRoot(generation, ndx);
            parent = 0;
            grandparent = 0;
            greatGrandParent = 0;
            // f holds the latest node the tester accepted; it stays 0 if none is found.
            f = 0;

            while (true)
            {
                // p counts as a 2-node when neither child is red, and such a node is strengthened
                // before the walk goes below it.
                uint left = GetValue(p + (uint)(ndx*METADATASIZE), LEFTNODE, generation);
                uint right = GetValue(p + (uint)(ndx*METADATASIZE), RIGHTNODE, generation);

                if (left == 0 || !GetIsRed(left + (uint)(ndx * METADATASIZE), generation))
                {
                    if (right == 0 || !GetIsRed(right + (uint)(ndx * METADATASIZE), generation))
                    {
                        // At the root no sibling can lend a red link, so the root itself is made
                        // red.
                        if (parent == 0)
                        {
                            SetIsRed(p + (uint)(ndx * METADATASIZE), true, generation);
                        }
                        else
                        {
                            // At this point grandparent holds p's sibling, the other child of
                            // parent, so sibling here is first the sibling's left child and then
                            // its right child.
                            uint sibling = GetValue(grandparent + (uint)(ndx * METADATASIZE), LEFTNODE, generation);
                            uint siblingLeft;
                            uint siblingRight;
                            if (sibling == 0 || !GetIsRed(sibling +(uint)(ndx * METADATASIZE), generation))
                            {
                                sibling = GetValue(grandparent + (uint)(ndx * METADATASIZE), RIGHTNODE, generation);
                                // Both of the sibling's children are black: a color flip merges
                                // them, with p and its sibling turning red and parent black, and
                                // no rotation or count change is needed.
                                if (sibling == 0 || !GetIsRed(sibling + (uint)(ndx * METADATASIZE), generation))
                                {
                                    SetIsRed(p + (uint)(ndx * METADATASIZE), true, generation);
                                    SetIsRed(grandparent + (uint)(ndx * METADATASIZE), true, generation);
                                    SetIsRed(parent + (uint)(ndx * METADATASIZE), false, generation);
                                }
                                else
                                {
                                    // The sibling has a red child to lend. If that red child is on
                                    // the inner side, the sibling is first rotated with it and
                                    // grandparent becomes that inner node (a double rotation); the
                                    // outer case needs only the single rotation below.
                                    siblingRight = GetValue(grandparent + (uint)(ndx * METADATASIZE), RIGHTNODE, generation);
                                    siblingLeft = GetValue(grandparent + (uint)(ndx * METADATASIZE), LEFTNODE, generation);
                                    if (GetValue(parent + (uint)(ndx * METADATASIZE), LEFTNODE, generation) == p)
                                    {
                                        if (siblingRight == 0 || !GetIsRed(siblingRight + (uint)(ndx * METADATASIZE), generation))
                                        {
                                            uint tmpright = siblingLeft;
                                            Rotate(parent, grandparent, tmpright, ndx, generation);
                                            grandparent = tmpright;
                                        }
                                    }
                                    if (GetValue(parent + (uint)(ndx * METADATASIZE), RIGHTNODE, generation) == p)
                                    {
                                        if (siblingLeft == 0 || !GetIsRed(siblingLeft + (uint)(ndx * METADATASIZE), generation))
                                        {
                                            uint tmpleft = siblingRight;
                                            Rotate(parent, grandparent, tmpleft, ndx, generation);
                                            grandparent = tmpleft;
                                        }
                                    }

                                    // Rotating parent with grandparent lifts that node into
                                    // parent's place. It and p turn red and its two children, one
                                    // of them parent, turn black, so p is now red under a black
                                    // parent.
                                    Rotate(greatGrandParent, parent, grandparent, ndx, generation);
                                    SetIsRed(p + (uint)(ndx * METADATASIZE), true, generation);
                                    SetIsRed(grandparent + (uint)(ndx * METADATASIZE), true, generation);

                                    siblingRight = GetValue(grandparent + (uint)(ndx * METADATASIZE), RIGHTNODE, generation);
                                    siblingLeft = GetValue(grandparent + (uint)(ndx * METADATASIZE), LEFTNODE, generation);

                                    SetIsRed(siblingLeft + (uint)(ndx * METADATASIZE), false, generation);
                                    SetIsRed(siblingRight + (uint)(ndx * METADATASIZE), false, generation);

                                    // Rotate recomputed the counts of the two rotated nodes from
                                    // their children, which undid their early decrements. Both are
                                    // lowered again, the lifted node takes parent's stack slot and
                                    // parent is pushed after it, so the stack is still the path to
                                    // p.
                                    DecrementCount(grandparent + (uint)(ndx * METADATASIZE), generation);
                                    nodeStack[nodeStackSize - 1] = grandparent;
                                    DecrementCount(parent + (uint)(ndx * METADATASIZE), generation);
                                    nodeStack[nodeStackSize++] = parent;
                                }
                            }
                            else
                            {
                                // The sibling's left child is red, so there is a red link to lend,
                                // and the same single or double rotation as above follows.
                                siblingLeft = GetValue(grandparent + (uint)(ndx * METADATASIZE), LEFTNODE, generation);
                                siblingRight = GetValue(grandparent + (uint)(ndx * METADATASIZE), RIGHTNODE, generation);
                                if (GetValue(parent + (uint)(ndx * METADATASIZE), LEFTNODE, generation) == p)
                                {
                                    if (siblingRight == 0 || !GetIsRed(siblingRight + (uint)(ndx * METADATASIZE), generation))
                                    {
                                        uint tmpright = siblingLeft;
                                        Rotate(parent, grandparent, tmpright, ndx, generation);
                                        grandparent = tmpright;
                                    }
                                }
                                if (GetValue(parent + (uint)(ndx * METADATASIZE), RIGHTNODE, generation) == p)
                                {
                                    if (siblingLeft == 0 || !GetIsRed(siblingLeft + (uint)(ndx * METADATASIZE), generation))
                                    {
                                        uint tmpleft = siblingRight;
                                        Rotate(parent, grandparent, tmpleft, ndx, generation);
                                        grandparent = tmpleft;
                                    }
                                }
                                Rotate(greatGrandParent, parent, grandparent, ndx, generation);
                                SetIsRed(p + (uint)(ndx * METADATASIZE), true, generation);
                                SetIsRed(grandparent + (uint)(ndx * METADATASIZE), true, generation);

                                siblingRight = GetValue(grandparent + (uint)(ndx * METADATASIZE), RIGHTNODE, generation);
                                siblingLeft = GetValue(grandparent + (uint)(ndx * METADATASIZE), LEFTNODE, generation);

                                SetIsRed(siblingLeft + (uint)(ndx * METADATASIZE), false, generation);
                                SetIsRed(siblingRight + (uint)(ndx * METADATASIZE), false, generation);

                                DecrementCount(grandparent + (uint)(ndx * METADATASIZE), generation);
                                nodeStack[nodeStackSize - 1] = grandparent; 
                                DecrementCount(parent + (uint)(ndx * METADATASIZE), generation);
                                nodeStack[nodeStackSize++] = parent;
                            }
                        }
                    }
                }
                
                //desceneded, decrement the descendant node count.
                do
                {
                    // The count drops before it is known whether anything will be removed; if
                    // nothing matches, the counts on nodeStack are raised again at the end.
                    DecrementCount(p + (uint)(ndx * METADATASIZE), generation);
                    nodeStack[nodeStackSize++] = p;
                    // A result of 0 means p is in range, a negative one that p lies above the
                    // range (go left), a positive one that it lies below (go right). Example: a
                    // tester for keys starting 0x05 returns 2 for a node starting 0x03, and the
                    // walk goes right.
                    int testResult = rangeTester(p);
                    if (testResult == 0)
                    {
                        // After a match the walk goes on to the left when deleting the first match
                        // and to the right otherwise, so later matches overwrite f and f ends as
                        // the first or last node in range.
                        f = p;
                        if (deleteFirst)
                        {
                            // In this loop left names the next child to visit and right names the
                            // other child, which becomes the new p's sibling, whichever side each
                            // one is on.
                            left = GetValue(p + (uint)(ndx * METADATASIZE), LEFTNODE, generation);
                            right = GetValue(p + (uint)(ndx * METADATASIZE), RIGHTNODE, generation);
                        }
                        else
                        {
                            left = GetValue(p + (uint)(ndx * METADATASIZE), RIGHTNODE, generation);
                            right = GetValue(p + (uint)(ndx * METADATASIZE), LEFTNODE, generation);
                        }
                    }
                    else if (testResult < 0)
                    {
                        left = GetValue(p + (uint)(ndx * METADATASIZE), LEFTNODE, generation);
                        right = GetValue(p + (uint)(ndx * METADATASIZE), RIGHTNODE, generation);
                    }
                    else
                    {
                        left = GetValue(p + (uint)(ndx * METADATASIZE), RIGHTNODE, generation);
                        right = GetValue(p + (uint)(ndx * METADATASIZE), LEFTNODE, generation);
                    }
                    // No child in the chosen direction means p is the node to unlink. If f was
                    // found, p is either f or f's in-order neighbour away from the range (the last
                    // node of f's left subtree when deleting the first, otherwise the first node
                    // of its right subtree), so p has at most one child.
                    if (left == 0)
                    {
                        reachedLeaf = true;
                        break;
                    }
                    // One level down: greatGrandParent becomes parent's parent, parent the old p,
                    // and grandparent the sibling of the new p.
                    greatGrandParent = parent;
                    parent = p;
                    p = left;
                    grandparent = right;
                } while (!GetIsRed(parent + (uint)(ndx * METADATASIZE), generation) && GetIsRed(p + (uint)(ndx * METADATASIZE), generation));

                if (reachedLeaf) break;

                // The inner loop stopped with a black p under a black parent, which leaves p's
                // sibling red. Rotating parent with that sibling gives p a red parent before the
                // 2-node check runs again for the same p.
                if (!GetIsRed(parent + (uint)(ndx * METADATASIZE), generation))
                {
                    Rotate(greatGrandParent, parent, grandparent, ndx, generation);
                    // Same count bookkeeping as above: both rotated nodes are lowered again after
                    // Rotate recomputed them, and the sibling takes parent's stack slot before
                    // parent is pushed.
                    DecrementCount(grandparent + (uint)(ndx * METADATASIZE), generation);
                    nodeStack[nodeStackSize - 1] = grandparent;
                    DecrementCount(parent + (uint)(ndx * METADATASIZE), generation);
                    nodeStack[nodeStackSize++] = parent;
                    // The former sibling becomes black above parent and parent turns red, so p now
                    // has a red parent and a black sibling.
                    SetIsRed(grandparent + (uint)(ndx * METADATASIZE), false, generation);
                    SetIsRed(parent + (uint)(ndx * METADATASIZE), true, generation);
                    // The former sibling is now parent's parent, and grandparent is reset to p's
                    // new sibling, the child of parent on the other side.
                    greatGrandParent = grandparent;
                    grandparent = GetValue(parent + (uint)(ndx * METADATASIZE), LEFTNODE, generation) == p ?
                        GetValue(parent + (uint)(ndx * METADATASIZE), RIGHTNODE, generation):
                        GetValue(parent + (uint)(ndx * METADATASIZE), LEFTNODE, generation);
                }
            }

            // No node passed the tester, so every count lowered on the way down is raised again.
            // The rotations and color changes made during the walk stay, since the tree is still
            // balanced after them.
            if (f == 0)
            {
                for (int i = 0; i < nodeStackSize; i++)
                {
                    IncrementCount(nodeStack[i] + (uint)(ndx * METADATASIZE), generation);
                }
                // The root is left black even if the walk made it red.
                if (GetRoot(generation, ndx) != 0)
                {
                    SetIsRed(GetRoot(generation, ndx) + (uint)(ndx * METADATASIZE), false, generation);
                }
                item = 0;
                return false;
            }
            else
            {
                item = f;
            }
            uint child;
            // p has at most one child; that child is colored black and takes p's place under
            // parent.
            uint left2 = GetValue(p + (uint)(ndx * METADATASIZE), LEFTNODE, generation);
            uint right2 = GetValue(p + (uint)(ndx * METADATASIZE), RIGHTNODE, generation);
            if (left2 != 0)
            {
                child = left2;
                SetIsRed(child + (uint)(ndx * METADATASIZE), false, generation);
            }
            else if (right2 != 0)
            {
                child = right2;
                SetIsRed(child + (uint)(ndx * METADATASIZE), false, generation);
            }
            else
            {
                child = 0;
            }
            // Splices p out: parent, or the root slot when p is the root, now points at p's child
            // or at 0.
            if (parent == 0)
            {
                SetRoot(generation, ndx, child);
            }
            else if (GetValue(parent + (uint)(ndx * METADATASIZE), LEFTNODE, generation) == p)
            {
                SetValue(parent + (uint)(ndx * METADATASIZE), LEFTNODE, child, generation);
            }
            else
            {
                SetValue(parent + (uint)(ndx * METADATASIZE), RIGHTNODE, child, generation);
            }
            // When the matched node f is not p, p is moved into f's position instead of copying
            // data. f's node id, which the caller gets as item and which other index slots of the
            // same node may still use, stays valid and only leaves this index.
            if (f != p)
            {
                // fs is the stack entry just before f, that is f's parent, because the stack holds
                // the root-to-p path; fs stays 0 when f is the root.
                uint fs = 0;
                for (int i = 0; i < nodeStackSize; i++)
                {
                    if (nodeStack[i] == f)
                    {
                        break;
                    }
                    else
                    {
                        fs = nodeStack[i];
                    }
                }
                if (fs != 0)
                {
                    if (GetValue(fs + (uint)(ndx * METADATASIZE), LEFTNODE, generation) == f)
                    {
                        SetValue(fs + (uint)(ndx * METADATASIZE), LEFTNODE, p, generation);
                    }
                    else
                    {
                        SetValue(fs + (uint)(ndx * METADATASIZE), RIGHTNODE, p, generation);
                    }
                }
                else
                {
                    SetRoot(generation, ndx, p);
                }

                // p takes over f's children; a child link equal to p becomes 0, so p never points
                // at itself.
                uint childLeft = GetValue(f + (uint)(ndx * METADATASIZE), LEFTNODE, generation);
                uint childRight = GetValue(f + (uint)(ndx * METADATASIZE), RIGHTNODE, generation);
                if (childLeft != p)
                {
                    SetValue(p + (uint)(ndx * METADATASIZE), LEFTNODE, childLeft, generation);
                }
                else
                {
                    SetValue(p + (uint)(ndx * METADATASIZE), LEFTNODE, 0, generation);
                }
                if (childRight != p)
                {
                    SetValue(p + (uint)(ndx * METADATASIZE), RIGHTNODE, childRight, generation);
                }
                else
                {
                    SetValue(p + (uint)(ndx * METADATASIZE), RIGHTNODE, 0, generation);
                }
                // p also takes f's whole count word, so it gets f's already lowered subtree size
                // together with f's color.
                SetValue(p + (uint)(ndx * METADATASIZE), COUNT, GetValue(f + (uint)(ndx * METADATASIZE), COUNT, generation), generation);
            }
            // The root is colored black before returning. The removed node is not put on the free
            // list here, and _nodecount does not change.
            if (GetRoot(generation, ndx) != 0)
            {
                SetIsRed(GetRoot(generation, ndx) + (uint)(ndx * METADATASIZE), false, generation);
            }
            return true;
        }
        /// <summary>
        /// Inserts a new item (or replaces an existing item) in the collection
        /// </summary>
        /// <param name="item">the item to add</param>
        /// <param name="previous">returns the existing item (if this node already exists)</param>
        /// <param name="ndx">the index of the tree in which we are adding the item</param>
        /// <param name="generation">the generation of the node being inserted</param>
        /// <param name="existingNode">uses the specified node.</param>
        /// <returns>true unless this is a duplicate item and it has overridden the specified item</returns>
        public virtual bool Insert(byte[] item, out uint previous, int ndx, int generation, uint existingNode)
        {
            // Top-down insert: on the walk from the root, any node with two red children is split
            // by a color flip, and rotated when that leaves two reds in a row, so the new leaf can
            // be attached without a pass back up.
            uint iterator = GetRoot(generation, ndx);
            uint parent = 0, grandParent = 0, greatGrandParent = 0, p;
            bool goLeft = false, goRight = false;
            bool rotated;
            //stores the path for inserting the count.
            bool stackingPath = true;
            // nodeStack records each node whose count was raised, so the increments can be undone
            // if the key already exists.
            uint[] nodeStack = null;
            int nodeStackSize = 0;
            nodeStack = GetNodeStack();

            while (iterator != 0)
            {
                p = iterator;
                uint left = GetValue(p + (uint)(ndx * METADATASIZE), LEFTNODE, generation);
                uint right = GetValue(p + (uint)(ndx * METADATASIZE), RIGHTNODE, generation);
                // Both children are red: this 4-node is split now, and InsertSplit returns the
                // node to continue from, which is the top of the rotated part when a rotation
                // happened.
                if (left != 0 && GetIsRed(left + (uint)(ndx*METADATASIZE), generation)
                    && right != 0 && GetIsRed(right + (uint)(ndx*METADATASIZE), generation))
                {
                    iterator = InsertSplit(greatGrandParent, grandParent, parent, p, out rotated, ndx, generation);
                    if (rotated)
                    {
                        // Rotate recomputed the counts of the two rotated ancestors from their
                        // children and dropped their increments, so their stack entries are
                        // dropped as well; the node InsertSplit returned is compared and counted
                        // again just below.
                        nodeStackSize -= 2;
                        if (nodeStackSize < 0) nodeStackSize = 0;
                    }
                }
                // The ancestors shift one level, after which parent holds the node being examined.
                greatGrandParent = grandParent;
                grandParent = parent;
                parent = iterator;
                // This comparison is exact, so a key whose length differs from the data size never
                // counts as equal to a stored record.
                int cmp = Compare(item, iterator, ndx, generation);
                // On an exact duplicate, previous returns the stored node and every count raised
                // so far is lowered again; splits already done on the way down stay.
                if (cmp == 0)
                {
                    previous = iterator;
                    //clean up any counts that were incremented
                    for (int i = 0; i < nodeStackSize; i++)
                    {
                        DecrementCount(nodeStack[i]+(uint)(ndx*METADATASIZE), generation);
                    }
                    return false;
                }
                // The count is raised before the next step because the new node will end up
                // somewhere below this one.
                IncrementCount(iterator + (uint)(ndx * METADATASIZE), generation);
                if (stackingPath)
                {
                    nodeStack[nodeStackSize++] = iterator;
                }
                // goLeft and goRight keep the side of the last step, so the new node is linked on
                // the right side of parent; both stay false when the tree was empty.
                if (cmp < 0)
                {
                    iterator = GetValue(iterator + (uint)(ndx * METADATASIZE), LEFTNODE, generation);
                    goLeft = true;
                    goRight = false;
                }
                else
                {
                    iterator = GetValue(iterator + (uint)(ndx * METADATASIZE), RIGHTNODE, generation);
                    goRight = true;
                    goLeft = false;
                }
            }
            // With existingNode 0 a node is allocated and filled with the record; otherwise an
            // already allocated node is linked into this index's slot and its data is left
            // untouched.
            if (existingNode == 0)
            {
                iterator = GetNode(generation);
                SetData(iterator, item, parent, generation);
            }
            else
            {
                iterator = existingNode;
            }
            // A new leaf counts only itself. SetCount keeps whatever red bit the slot already has,
            // and InsertSplit colors the node next.
            SetCount(iterator + (uint)(ndx * METADATASIZE), 1, generation);

            if (goLeft)
            {
                SetValue(parent + (uint)(ndx * METADATASIZE), LEFTNODE, iterator, generation);
            }
            else if (goRight)
            {
                SetValue(parent + (uint)(ndx * METADATASIZE), RIGHTNODE, iterator, generation);
            }
            else
            {
                SetRoot(generation, ndx, iterator);
            }
            // The new leaf is handled like a split node: it turns red unless it is the root, and a
            // red parent triggers rotations.
            InsertSplit(greatGrandParent, grandParent, parent, iterator, out rotated, ndx, generation);
            // Only newly allocated nodes raise _nodecount, so one node linked into several indexes
            // is counted once.
            if(existingNode == 0)_nodecount++;
            previous = iterator;
            return true;
        }
        /// <summary>
        /// Performs a tree rotation if a sequence of three nodes are red
        /// </summary>
        /// <param name="gparent"></param>
        /// <param name="parent"></param>
        /// <param name="node"></param>
        /// <param name="rotated">True if a rotation occurred</param>
        /// <param name="ndx"></param>
        /// <param name="generation">the generation of the node being inserted</param>
        /// <returns></returns>
        private uint InsertSplit(uint ggparent, uint gparent, uint parent, uint node, out bool rotated, int ndx, int generation)
        {
            // Color flip: node turns red unless it is the root, and both its children turn black,
            // which moves one red link up a level.
            if (node != GetRoot(generation, ndx))
            {
                SetIsRed(node + (uint)(ndx * METADATASIZE), true, generation);
            }
            uint left = GetValue(node + (uint)(ndx * METADATASIZE), LEFTNODE, generation);
            uint right = GetValue(node + (uint)(ndx * METADATASIZE), RIGHTNODE, generation);
            //Make these nodes black
            if (left != 0)
            {
                SetIsRed(left + (uint)(ndx * METADATASIZE), false, generation);  
            }
            if (right != 0)
            {
                SetIsRed(right + (uint)(ndx * METADATASIZE), false, generation);
            }
            
            // A red node under a red parent is resolved by rotation. If node and parent hang on
            // opposite sides, for example parent is gparent's left child and node is parent's
            // right child, a first rotation straightens the zig-zag and node takes parent's role.
            if (parent != 0 && GetIsRed(parent + (uint)(ndx * METADATASIZE), generation))
            {
                if ((GetValue(gparent + (uint)(ndx * METADATASIZE), LEFTNODE, generation) == parent) !=
                    (GetValue(parent + (uint)(ndx * METADATASIZE), LEFTNODE, generation) == node))
                {
                    Rotate(gparent, parent, node, ndx, generation);
                    parent = node;
                }

                // gparent turns red, the rotation lifts parent above it, and parent turns black,
                // so this part of the tree has a black top with two red children. The lifted node
                // is returned so the caller continues from there.
                SetIsRed(gparent + (uint)(ndx * METADATASIZE), true, generation);
                Rotate(ggparent, gparent, parent, ndx, generation);
                SetIsRed(parent + (uint)(ndx * METADATASIZE), false, generation);
                rotated = true;
                return parent;
            }
            else
            {
                rotated = false;
                return node;
            }
        }
        /// <summary>
        /// Rotates node -> child -> gchild
        /// </summary>
        /// <param name="node"></param>
        /// <param name="child"></param>
        /// <param name="gchild"></param>
        /// <param name="ndx"></param>
        /// <param name="generation">the generation of the node being inserted</param>
        private void Rotate(uint node, uint child, uint gchild, int ndx, int generation)
        {
            // gchild rises into child's place and child becomes gchild's child on the opposite
            // side, while the subtree gchild gives up on that side moves across to child, so the
            // key order is kept.
            if (gchild == GetValue(child + (uint)(ndx * METADATASIZE), LEFTNODE, generation))
            {
                SetValue(child + (uint)(ndx * METADATASIZE), LEFTNODE, GetValue(gchild + (uint)(ndx * METADATASIZE), RIGHTNODE, generation), generation);
                SetValue(gchild + (uint)(ndx * METADATASIZE), RIGHTNODE, child, generation);
            }
            else
            {
                SetValue(child + (uint)(ndx * METADATASIZE), RIGHTNODE, GetValue(gchild + (uint)(ndx * METADATASIZE), LEFTNODE, generation), generation);
                SetValue(gchild + (uint)(ndx * METADATASIZE), LEFTNODE, child, generation);
            }
            #region rotate counts
            // child's count is recomputed first because it now lies below gchild, whose count is
            // built from it next; a missing child counts as 0. Example: subtrees of 2 and 1 nodes
            // give a count of 4.
            uint leftChild = GetValue(child + (uint)(ndx * METADATASIZE), LEFTNODE, generation);
            uint rightChild = GetValue(child + (uint)(ndx * METADATASIZE), RIGHTNODE, generation);
            SetCount((uint)((int)child + ndx * METADATASIZE), (uint)((leftChild != 0 ? GetCount(leftChild + (uint)(ndx * METADATASIZE), generation) : 0) + (rightChild != 0 ? GetCount(rightChild + (uint)(ndx * METADATASIZE), generation) : 0) + 1), generation);

            uint left = GetValue(gchild + (uint)(ndx * METADATASIZE), LEFTNODE, generation);
            uint right = GetValue(gchild + (uint)(ndx * METADATASIZE), RIGHTNODE, generation);
            SetCount((uint)((int)gchild + ndx * METADATASIZE), (uint)((left != 0 ? GetCount(left + (uint)(ndx * METADATASIZE), generation) : 0) + (right != 0 ? GetCount(right + (uint)(ndx * METADATASIZE), generation) : 0) + 1), generation);
            #endregion
            // node is child's former parent; 0 means child was the root, so gchild becomes the
            // root of this index and generation.
            if (node == 0)
            {
                SetRoot(generation, ndx, gchild);
            }
            else if (child == GetValue(node + (uint)(ndx * METADATASIZE), LEFTNODE, generation))
            {
                SetValue(node + (uint)(ndx * METADATASIZE), LEFTNODE, gchild, generation);
            }
            else
            {
                SetValue(node + (uint)(ndx * METADATASIZE), RIGHTNODE, gchild, generation);
            }
        }
        /// <summary>
        /// Adds an item to the list of available values that should replace already existing value
        /// </summary>
        /// <param name="node"></param>
        /// <param name="generation">the generation of the node being inserted</param>
        protected void ReleaseNode(uint node, int generation)
        {
            // The free list runs through the right pointer of the first index slot: the released
            // node points at the old head and becomes the new head.
            SetValue(node, RIGHTNODE, _free, generation);
            _free = node;
            _nodecount--;
        }
        /// <summary>
        /// Returns a stack array based on rough estimates on the array length necessary to store
        /// all the ancestor nodes between two 
        /// </summary>
        /// <returns>an appropriately sized stack array</returns>
        private uint[] GetNodeStack()
        {
            //only test 10,000 times with an average of 20 splits per operation
            //no test resulted in a split count greater than 10, and the average was around 4
            //so with 21 indexes in the stack, we should never exceed this size with b-trees
            //containing up to 1024 nodes.
            int size;
            // A red-black tree of n nodes is at most about 2*log2(n+1) levels deep: about 20 under
            // 1024 nodes, 32 under 65536, and 64 for any 32-bit count. The same array is reused
            // across calls and replaced only when a larger one is needed.
            if (_nodecount < 1024) size = 21;
            else if (_nodecount < 65536) size = 41;
            else size = 65; //this should have rarely been exceeded in over 1 million elements test.  concievably, the
                            //stack size should just increase dynamically if this fills
            if (stack == null || stack.Length < size)
            {
                stack = new uint[size];
            }
            return stack;
        }
        /// <summary>
        /// A temporary stack used for storing array indexes during operations
        /// </summary>
        protected uint[] stack;

        #endregion

        #region node indexing operations

        /// <summary>
        /// Compares the key with the array of bytes stored at the provided offset
        /// </summary>
        /// <param name="key">the byte array to compare</param>
        /// <param name="nodeId">the node to compare it to</param>
        /// <param name="ndx">the tree index</param>
        /// <param name="generation">the generation of the node being inserted</param>
        /// <returns>0 if the item is equal, -1 if this &lt;, 1 if &gt;</returns>
        protected virtual int Compare(byte[] key, uint nodeId, int ndx, int generation)
        {
            // Exact comparison, as Insert uses it: a key that matches every byte still differs
            // when its length is not the data size.
            return Compare(key, nodeId, false, ndx, generation);
        }

        /// <summary>
        /// Copies the block to which the specified node belongs.
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="generation"></param>
        protected void MakeWritable(uint nodeId, int generation)
        {
            // Node ids are byte offsets across the buffers, so dividing by the buffer size gives
            // the buffer. Example: with 12288-byte buffers, node 12336 lies in buffer 1 at offset
            // 48.
            int bufNdx = (int)(nodeId / _bufferSize);
            // Copy-on-write for the draft: the first generation-1 write to a buffer copies it
            // whole, and later writes go to the copy until it is committed or dropped. Generation
            // 0 writes go straight into the committed buffer.
            if (generation == 1 && _writeBuffers[bufNdx] == null)
            {
                _writeBuffers[bufNdx] = new byte[_buffers[bufNdx].Length];
                _buffers[bufNdx].CopyTo(_writeBuffers[bufNdx], 0);
            }
        }

        /// <summary>
        /// Returns the writable buffer if this is generation 1, otherwise the default,
        /// read-only buffer.
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="generation"></param>
        /// <returns></returns>
        protected byte[] GetBuffer(uint nodeId, int generation)
        {
            int bufNdx = (int)(nodeId / _bufferSize);
            // Generation 1 reads its copy when one exists and otherwise the committed buffer, so
            // untouched buffers are shared by both generations.
            if (generation == 1 && _writeBuffers[bufNdx] != null)
            {
                return _writeBuffers[bufNdx];
            }
            return _buffers[bufNdx];
        }

        /// <summary>
        /// Compares the key with the array of bytes stored at the provided offset
        /// </summary>
        /// <param name="key">the key to compare</param>
        /// <param name="nodeId">the node to compare</param>
        /// <param name="isPrefix">whether the comparison is a prefix</param>
        /// <param name="ndx">the tree index</param>
        /// <param name="generation">the generation to compare the item with</param>
        /// <returns></returns>
        protected virtual int Compare(byte[] key, uint nodeId, bool isPrefix, int ndx, int generation)
        {
            // Only the data section is compared, byte by byte as unsigned values; ndx does not
            // change the order in this method.
            int nodeDataSize = _nodeSize - _dataOffset;
            byte[] buf = GetBuffer(nodeId, generation);
            int offset = (int)(nodeId % _bufferSize);
            int result;
            for (int i = 0; i < Math.Min(nodeDataSize,key.Length);i++)
            {
                // The first differing byte decides, and the raw difference is returned, so callers
                // must test only the sign. Example: key byte 0x05 against a stored 0x03 gives 2.
                result = key[i] - buf[offset + _dataOffset + i];
                if (result != 0) return result;
            }
            // When all compared bytes are equal, prefix mode reports a match and exact mode orders
            // by length. Example: with 12 data bytes, a 4-byte key gives 0 as a prefix and -8
            // exactly.
            return isPrefix ? 0 : key.Length - nodeDataSize;
        }

        /// <summary>
        /// Returns a new node, either from the free list, or from a newly appended buffer (or by appending to the 
        /// end of an existing buffer.
        /// </summary>
        /// <param name="generation">the generation of the node being inserted</param>
        /// <returns>the offset of the new node</returns>
        protected uint GetNode(int generation)
        {
            // Reuses the head of the free list when there is one; its right pointer in the first
            // index slot gives the next free node.
            uint node = _free;
            if (node != 0)
            {
                _free = GetValue(_free, RIGHTNODE, generation);
            }
            else
            {
                // Otherwise nodes are handed out in order from the newest buffer, and a new zeroed
                // buffer is appended once it is full.
                if (_bufferOffset >= _bufferSize)
                {
                    _buffers.Add(new byte[_bufferSize]);
                    _writeBuffers.Add(null);
                    // The first buffer starts handing out nodes at nodeSize, so offset 0 is never
                    // a node and id 0 can mean no node. Later buffers start at 0 because their ids
                    // are already at least bufferSize.
                    _bufferOffset = _buffers.Count == 1?_nodeSize:0;
                }
                // Example: with 48-byte nodes and 12288-byte buffers, the first node is 48, the
                // next is 96, and the first node of the second buffer is 12288.
                node = (uint)((_buffers.Count - 1) * _bufferSize + _bufferOffset);
                _bufferOffset += _nodeSize;
            }
            byte[] buf = GetBuffer(node, generation);
            int offset = (int)(node % _bufferSize);
            // All slots and the data are zeroed, so a new node starts black with no children and
            // count 0 in every index.
            Array.Clear(buf, offset, _nodeSize);
            return node;
        }

        /// <summary>
        /// Retrieves a node reference at the specified index and node.
        /// </summary>
        /// <param name="nodeId">the node to search</param>
        /// <param name="ndx">the index of the node [left/right/count/color]</param>
        /// <param name="generation">the generation of the node being inserted</param>
        /// <returns>the node referenced by the parent</returns>
        protected uint GetValue(uint nodeId, int ndx, int generation)
        {
            // The node id carries both the buffer (id / bufferSize) and the byte offset within it
            // (id % bufferSize).
            return GetValue(GetBuffer(nodeId, generation), (int)(nodeId % _bufferSize), ndx);
        }

        /// <summary>
        /// Retrieves a node reference in the buf array at the specified index and node
        /// </summary>
        /// <param name="buf">the byte array to search</param>
        /// <param name="offset">the block offset</param>
        /// <param name="ndx">the index of the node [left/right/count/color]</param>
        /// <returns>the node referenced by the parent</returns>
        protected uint GetValue(byte[] buf, int offset, int ndx)
        {
            // Four bytes read big-endian. Example: bytes 80 00 00 03 give 0x80000003, a red node
            // with count 3.
            return (uint)(buf[offset + ndx] << 24 | buf[offset + ndx + 1] << 16 | buf[offset + ndx + 2] << 8 | (buf[offset + ndx + 3]));
        }

        /// <summary>
        /// Sets a node reference for the specified node and index.
        /// </summary>
        /// <param name="nodeId">the node to reference</param>
        /// <param name="ndx">the index of the node [left/right/count/color]</param>
        /// <param name="value">the value to set</param>
        /// <param name="generation">the generation of the node being inserted</param>
        /// <returns>the node referenced by the parent</returns>
        protected void SetValue(uint nodeId, int ndx, uint value, int generation)
        {
            // The buffer is made writable before it is fetched, so in generation 1 GetBuffer
            // returns the copy and the committed buffer is not changed.
            MakeWritable(nodeId, generation);
            SetValue(GetBuffer(nodeId, generation), (int)(nodeId % _bufferSize), ndx, value);
        }

        /// <summary>
        /// Sets a node reference in the buf array at the specified index and node
        /// </summary>
        /// <param name="buf">the buffer to set</param>
        /// <param name="offset">the node offset</param>
        /// <param name="ndx">the index of the node [left/right/count/color]</param>
        /// <param name="value">the value to set</param>
        protected void SetValue(byte[] buf, int offset, int ndx, uint value)
        {
            // Stored big-endian, the reverse of the reader: 0x80000003 becomes 80 00 00 03.
            buf[offset + ndx] = (byte)((value & 0xFF000000) >> 24);
            buf[offset + ndx + 1] = (byte)((value & 0x00FF0000) >> 16);
            buf[offset + ndx + 2] = (byte)((value & 0x0000FF00) >> 8);
            buf[offset + ndx + 3] = (byte)(value & 0xFF);
        }

        /// <summary>
        /// Returns true if the node is colored red.
        /// </summary>
        /// <param name="nodeId">the node to examine</param>
        /// <param name="generation">the generation of the node being inserted</param>
        /// <returns>true if this node is red</returns>
        protected bool GetIsRed(uint nodeId, int generation)
        {
            // The top bit of the count word is the color, so subtree counts must stay below 2^31.
            return (GetValue(nodeId, COUNT, generation) & REDMASK) != 0;
        }

        /// <summary>
        /// Sets the red flag on or off for the specified node
        /// </summary>
        /// <param name="nodeId">the node to set</param>
        /// <param name="value">turn the flag on or off?</param>
        /// <param name="generation">the generation of the node being inserted</param>
        protected void SetIsRed(uint nodeId, bool value, int generation)
        {
            MakeWritable(nodeId, generation);
            if (value)
            {
                // Only the top bit changes; the count in the low 31 bits is kept.
                SetValue(nodeId, (int)COUNT, GetValue(nodeId, (int)COUNT, generation) | REDMASK, generation);
            }
            else
            {
                SetValue(nodeId, (int)COUNT, GetValue(nodeId, (int)COUNT, generation) & ~REDMASK, generation);
            }
        }

        /// <summary>
        /// Retrieves the count of the specified node (excluding the red flag)
        /// </summary>
        /// <param name="nodeId">the node to examine</param>
        /// <param name="generation">the generation of the node being inserted</param>
        /// <returns>the count</returns>
        protected uint GetCount(uint nodeId, int generation)
        {
            // Masks off the color bit. Example: 0x80000003 reads as 3.
            return GetValue(nodeId, COUNT, generation) & (~REDMASK);
        }

        /// <summary>
        /// Sets the count for the specified node (while preserving the red flag)
        /// </summary>
        /// <param name="nodeId">the node to set</param>
        /// <param name="count">the count to set</param>
        /// <param name="generation">the generation of the node being inserted</param>
        protected void SetCount(uint nodeId, uint count, int generation)
        {
            MakeWritable(nodeId, generation);
            // The old color bit is kept and the new count is ORed in, so a count that used the top
            // bit would also mark the node red.
            SetValue(nodeId, COUNT, (GetValue(nodeId, COUNT, generation) & REDMASK) | count, generation);
        }

        /// <summary>
        /// Increments the count for the specified node
        /// </summary>
        /// <param name="nodeId">the target node</param>
        /// <param name="generation">the generation of the node being inserted</param>
        protected void IncrementCount(uint nodeId, int generation)
        {
            // The whole word is read and rewritten through SetCount, so the color survives.
            SetCount(nodeId, GetCount(nodeId, generation) + 1, generation);
        }

        /// <summary>
        /// Decrements the count for the specified node
        /// </summary>
        /// <param name="nodeId">the target node</param>
        /// <param name="generation">the generation of the node being inserted</param>
        protected void DecrementCount(uint nodeId, int generation)
        {
            // Expects a count of at least 1; from 0 the subtraction would wrap into the color bit.
            SetCount(nodeId, GetCount(nodeId, generation) - 1, generation);
        }

        /// <summary>
        /// Returns the data attached to this node
        /// </summary>
        /// <param name="nodeId">the node to retrieve</param>
        /// <param name="generation">the generation of the node being inserted</param>
        /// <returns>the node's data</returns>
        public virtual byte[] GetData(uint nodeId, int generation)
        {
            // Returns a new array with the full data section, so changing the result never touches
            // the tree.
            int nodeDataSize = _nodeSize - _dataOffset;
            byte[] result = new byte[nodeDataSize];
            byte[] buf = GetBuffer(nodeId, generation);
            int offset = (int)(nodeId % _bufferSize);
            for (int i = 0; i < nodeDataSize; i++)
            {
                result[i] = buf[offset + _dataOffset + i];
            }
            return result;
        }

        /// <summary>
        /// Sets the data attached to a node
        /// </summary>
        /// <param name="nodeId">the node to set</param>
        /// <param name="data">the data to store</param>
        /// <param name="parent">the parent of this node</param>
        /// <param name="generation">the generation of the node being inserted</param>
        protected virtual void SetData(uint nodeId, byte[] data, uint parent, int generation)
        {
            // Copies data.Length bytes into the data section, so the array must not be longer than
            // the data size or it would run into the next node. A shorter array leaves the
            // remaining bytes as they were.
            MakeWritable(nodeId, generation);
            byte[] buf = GetBuffer(nodeId, generation);
            int offset = (int)(nodeId % _bufferSize);
            for (int i = 0; i < data.Length; i++)
            {
                buf[offset + _dataOffset + i] = data[i];
            }
        }

        #endregion

        #region rangeTester
        /// <summary>
        /// Enumerates on the entire collection
        /// </summary>
        /// <param name="node">the node (unused)</param>
        /// <returns>always 0 (equal)</returns>
        public int EntireRangeTester(uint node)
        {
            // With 0 for every node, the enumerator visits the whole tree in order.
            return 0;
        }
        /// <summary>
        /// Returns a rangetester that enumerates on equal objects.
        /// </summary>
        /// <param name="equalTo">the byte array to find equality against</param>
        /// <param name="ndx">the index of the tree</param>
        /// <param name="generation">the generation of the node being inserted</param>
        /// <returns>the range tester</returns>
        public RangeTester EqualRangeTester(byte[] equalTo, int ndx, int generation)
        {
            return new RangeTester(
                delegate(uint item)
                {
                    // Exact comparison of the key against the node, whose sign follows the
                    // RangeTester convention: positive sends the walk right past smaller nodes,
                    // negative sends it left.
                    return Compare(equalTo, item, ndx, generation);
                }
            );
        }
        /// <summary>
        /// Returns a rangetester that enumerates on equal objects.
        /// </summary>
        /// <param name="equalTo">the byte array to find equality against</param>
        /// <param name="ndx">the index of the tree</param>
        /// <param name="generation">the generation of the node being inserted</param>
        /// <param name="isPrefix">dictates that the comparison is a leading string match</param>
        /// <returns></returns>
        public RangeTester EqualRangeTester(byte[] equalTo, int ndx, int generation, bool isPrefix)
        {
            return new RangeTester(
                delegate(uint item)
                {
                    // With isPrefix true, every record that starts with equalTo falls in the
                    // range.
                    return Compare(equalTo, item, isPrefix, ndx, generation);
                }
            );
        }
        /// <summary>
        /// Returns a rangetester that enumerates on greater than or equal to, less than, or both
        /// objects
        /// </summary>
        /// <param name="useFirst">whether to use greater than or equal to</param>
        /// <param name="first">the first item encountered in switching from > to = to &lt;</param>
        /// <param name="useLast">whether to use less than (exclusive)</param>
        /// <param name="last">the last item encountered</param>
        /// <param name="ndx">the index of the tree</param>
        /// <param name="generation">the generation of the node being inserted</param>
        /// <returns>the rangetester</returns>
        public RangeTester BoundedRangeTester(bool useFirst, byte[] first, bool useLast, byte[] last,int ndx,int generation)
        {
            return new RangeTester(
                delegate(uint item)
                {
                    // Nodes below first report 1, so the walk moves right.
                    if (useFirst && Compare(first,item,ndx,generation) > 0)
                    {
                        return 1;
                    }
                    else
                    {
                        // The range runs from first inclusive to last exclusive. Example: with
                        // one-byte records, first 10 and last 20, the values 10 and 19 give 0 and
                        // 20 gives -1.
                        if(!useLast || Compare(last,item,ndx,generation) > 0)
                            return 0;
                        else
                            return -1;
                    }
                }
            );
        }

        /// <summary>
        /// returns an array of nodes.
        /// </summary>
        /// <param name="first">the first key, or null</param>
        /// <param name="firstInclusive">if first isn't null, whether to include it</param>
        /// <param name="last">the last key, or null</param>
        /// <param name="lastInclusive">if last isn't null whether to include it</param>
        /// <param name="ndx">the index of the tree</param>
        /// <param name="generation">the generation of the node being inserted</param>
        /// <returns>thenode enumerable</returns>
        public RangeTester DoubleBoundedRangeTester(byte[] first, bool firstInclusive, byte[] last, bool lastInclusive,
            int ndx, int generation)
        {
            return new RangeTester(
                 delegate(uint item)
                 {
                     // Both bounds use prefix comparison, so a bound matches every node that
                     // starts with it. An inclusive first admits such nodes, while an exclusive
                     // first reports them as below the range.
                     if (first != null && firstInclusive)
                     {
                         if (Compare(first, item, true, ndx, generation) > 0)
                             return 1;
                     }
                     else if (first != null && Compare(first, item, true, ndx, generation) >= 0)
                         return 1;
                     // An inclusive last keeps nodes that start with last, while an exclusive last
                     // reports them as above the range. Example: first {0x01} exclusive and last
                     // {0x03} inclusive accept data starting 0x02 or 0x03 and reject 0x01 and
                     // 0x04.
                     if (last != null && lastInclusive)
                     {
                         if (Compare(last, item, true, ndx, generation) < 0)
                             return -1;
                     }
                     else if (last != null && Compare(last, item, true, ndx, generation) <= 0)
                         return -1;
                     return 0;
                 }
            );
        }

        /// <summary>
        /// Uses the specified range to returns an enumerable collection of nodes
        /// </summary>
        /// <param name="first">the first key, or null</param>
        /// <param name="firstInclusive">if first isn't null, whether to include it</param>
        /// <param name="last">last key, or null</param>
        /// <param name="lastInclusive">whether to include the last key (if last isn't null)</param>
        /// <param name="ndx">the index of the tree</param>
        /// <param name="generation">The metadata to use, such as commited or dirty</param>
        /// <returns></returns>
        public IEnumerable<uint> EnumerateRange(byte[] first, bool firstInclusive, byte[] last, bool lastInclusive, int ndx, int generation)
        {
            // The enumerator enters only subtrees that can hold in-range nodes and stops at the
            // first node past the end of the range.
            return new NodeEnum(this, DoubleBoundedRangeTester(first, firstInclusive, last, lastInclusive, ndx, generation), ndx, generation);
        }

        /// <summary>
        /// Evaluates the node to determine if a traversal of the tree should continue (determined by return value)
        /// </summary>
        /// <param name="node">the node to evaluate</param>
        /// <returns>returns 0 if this node is within the boundary ranges and enumeration should continue.  returns -1
        /// if traversal should continue to the ancestors to the left.  returns 1 to continue traversal</returns>
        public delegate int RangeTester(uint node);
        #endregion

        #region NodeEnum
        /// <summary>
        /// Provides an IEnumerable and IEnumerator implementation that enumerates on the b-tree
        /// </summary>
        private class NodeEnum : IEnumerator<uint>, IEnumerable<uint>
        {
            /// <summary>
            /// stack and state form an explicit recursion stack: state 0 means the node's left side
            /// is pending and the node not yet returned, 1 that the node was returned, and 2 that
            /// its right side is being visited.
            /// </summary>
            private uint[] stack;
            private int[] state;
            private int top;
            private uint current;
            private RBtree _tree;
            private RBtree.RangeTester _rangeTester;
            private int _ndx;
            private int _generation;
            /// <summary>
            /// bof makes the first MoveNext start from First instead of Next.
            /// </summary>
            private bool bof = true;

            /// <summary>
            /// Create an instance of the enumerator
            /// </summary>
            public NodeEnum(RBtree tree, RangeTester rangeTester) : this(tree, rangeTester, 0, 0) { }
            /// <summary>
            /// Create an instance of the enumerator
            /// </summary>
            public NodeEnum(RBtree tree, RangeTester rangeTester, int ndx, int generation)
            {
                _tree = tree;
                _rangeTester = rangeTester;
                _ndx = ndx;
                _generation = generation;
                // 100 slots limit the depth of the walk; a red-black tree stays within about
                // 2*log2(n+1) levels, at most 64 for a 32-bit node count.
                stack = new uint[100]; //we will need a max of the height of the tree
                state = new int[100];
                Reset();
            }
            /// <summary>
            /// Push an object on the current
            /// </summary>
            /// <param name="node"></param>
            private void push(uint node, int nodeState)
            {
                // There is no bounds check; the depth is limited by the tree height.
                state[top] = nodeState;
                stack[top] = node;
                top++;
            }
            private uint pop()
            {
                // An empty stack gives 0, which Next and MoveNext treat as the end.
                if (top == 0)
                {
                    return 0;
                }
                return stack[--top];
            }
            /// <summary>
            /// Finds the first in-range node of this subtree in key order and leaves on the stack
            /// the path to it, with the states needed to resume. When nothing is in range it
            /// returns 0 and leaves the stack as it found it.
            /// </summary>
            private uint GetLeftMostDescendant(uint node)
            {
                if (node == 0) return 0;

                push(node, 0);
                uint result;
                int cmp = _rangeTester(node);

                uint left = _tree.GetValue(node + (uint)(_ndx * METADATASIZE), LEFTNODE, _generation);

                // The left side can hold in-range nodes only when this node is in range or above
                // it (cmp <= 0).
                if (cmp <= 0 && left != 0)
                {
                    if ((result = GetLeftMostDescendant(left)) != 0)
                        return result;
                }
                // Nothing was found on the left, so the frame moves to state 1 and the node itself
                // is returned if it is in range.
                pop();
                push(node,1);
                if (cmp == 0) return node;
                pop();
                // Otherwise the right side is searched, but only when the node lies below the
                // range (cmp > 0 here); with no result the frame is popped.
                push(node,2);
                uint right = _tree.GetValue(node + (uint)(_ndx * METADATASIZE), RIGHTNODE, _generation);
                if (cmp >= 0 && right != 0)
                {
                    if ((result = GetLeftMostDescendant(right)) != 0)
                        return result;
                }
                pop();
                return 0;
            }

            private uint First()
            {
                // An empty tree yields 0 at once; otherwise the stack is cleared and the walk
                // starts at the root.
                if (_tree.GetRoot(_generation, _ndx) == 0) return 0;
                top = 0;
                return GetLeftMostDescendant(_tree.GetRoot(_generation, _ndx));
            }

            private uint Next()
            {
                uint node;
                // Resumes from the saved frames; pop lowers top, so state[top] is the state of the
                // frame just popped.
                while ((node = pop()) != 0)
                {
                    // State 0: the left side is finished, so this node comes next. It is pushed
                    // back in state 1 and returned without a range test, which MoveNext then
                    // applies.
                    if (state[top] == 0)
                    {
                        push(node, 1);
                        return node;
                    }
                    else if (state[top] == 1)
                    {
                        push(node, 2);
                        uint next;
                        if ((next = _tree.GetValue(node + (uint)(_ndx * METADATASIZE), RIGHTNODE, _generation)) != 0)
                        {
                            return GetLeftMostDescendant(next);
                        }
                    }
                    else
                    {
                        // State 2: both sides are done, so the walk keeps unwinding.
                        continue;
                    }
                }
                // Reached only when the stack is empty, so the result is 0.
                return node;
            }

            #region IEnumerator<uint> Members

            public uint Current
            {
                get 
                {
                    // 0 before the first MoveNext and after the end, since 0 is never a node id.
                    if (current != 0) return current;
                    return 0;
                }
            }

            #endregion

            #region IDisposable Members

            /// <summary>
            /// Holds no resources, so there is nothing to release.
            /// </summary>
            public void Dispose()
            {
            }

            #endregion

            #region IEnumerator Members

            object System.Collections.IEnumerator.Current
            {
                get 
                {
                    // The boxed value is the node id, or 0 when there is none.
                    if (current != 0) return current;
                    return 0;
                }
            }

            public bool MoveNext()
            {
                // The first call descends to the first in-range node; later calls step on in key
                // order.
                if(bof)
                {
                    current = First();
                    bof = false;
                }
                else
                {
                    current = Next();
                    // Each node from Next is range tested, and the first one outside the range
                    // ends the walk, since every node after it lies further out.
                    if (_rangeTester(current) != 0)
                        current = 0;
                }
                // Node id 0 means the walk is over.
                if (current == 0) return false;
                return true;
            }

            public void Reset()
            {
                // First rebuilds the stack on the next MoveNext, so only the flags are cleared
                // here.
                bof = true;
                current = 0;
            }

            #endregion

            #region IEnumerable<uint> Members

            public IEnumerator<uint> GetEnumerator()
            {
                // Returns itself, so the enumerable holds a single position: a second foreach over
                // the same object continues from where the first stopped and needs Reset to start
                // over.
                return this;
            }

            #endregion

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                // The same object as the generic enumerator.
                return this;
            }

            #endregion
        }
        #endregion
    }
}
