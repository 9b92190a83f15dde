/*
 * Stores byte strings append-only in a list of 4096-byte blocks and returns each record's linear
 * position (block index times 4096 plus offset) as its id. A record is either plain, a length
 * header followed by its bytes, or a prefix record that borrows leading bytes from an earlier
 * record by id and stores only the rest. Add(data, prefixId) walks the chain behind prefixId with
 * Compare to decide what to borrow, GetData rebuilds a record by recursing through its references,
 * and GetNext steps from one id to the next. Headers never straddle a block, while record bytes
 * may run on into the next block. Save and Load persist the blocks, write offset and record count.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Garratia.Rdf
{
    public class DataManager
    {	
	    const int BLOCKSIZE = 4096;
	    /// <summary>
	    /// Last block in _blocks; every write goes here at _blockOffset.
	    /// </summary>
	    private byte[] _currentBuffer;
	    /// <summary>
	    /// Starts at BLOCKSIZE so the first Add finds no room and creates the first block.
	    /// </summary>
	    private int _blockOffset = BLOCKSIZE;
	    /// <summary>
	    /// Depth limit for following prefix references in Compare; Add uses it as given, the public
	    /// Compare one level deeper.
	    /// </summary>
	    private int _maxRecursion;
	    private int _count;
	    private List<byte[]> _blocks = new List<byte[]>();
	
	    public DataManager(int maxRecursion)
	    {
	        _maxRecursion = maxRecursion;
	    }
	
	    /// <summary>
	    /// Builds the case-folding table for case-insensitive CompareData: bytes below 128 map to
	    /// their invariant lowercase, zero and bytes from 128 up map to themselves.
	    /// </summary>
	    static DataManager()
	    {
	        g_ci = new byte[256];
	
	        for(int i = 1; i < 256; ++i)
	            g_ci[i] = i < 128 ? (byte)char.ToLowerInvariant((char)i) : (byte)i;
	    }
	
	    /// <summary>
	    /// Number of records added, plain and prefix alike; saved and loaded with the blocks.
	    /// </summary>
	    public int Count { get { return _count; } }
	
        public DataManager() : this (10) {}
    
        /// <summary>
        /// Returns the live block array held in the list.
        /// </summary>
        internal byte[] GetBuffer(int ndx)
        {
            return _blocks[ndx];
        }
        /// <summary>
        /// Layout: block count, then each block's used length and bytes (full BLOCKSIZE except the
        /// last, which stops at _blockOffset), then _blockOffset and the record count.
        /// </summary>
        public void Save(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(_blocks.Count);

            for(int i = 0; i < _blocks.Count; ++i)
            {
                int len = i == _blocks.Count - 1  ? _blockOffset : BLOCKSIZE;
                writer.Write(len);
                writer.Write(_blocks[i],0, len);
            }

            writer.Write(_blockOffset);
            writer.Write(_count);
        }

        /// <summary>
        /// Reads the layout Save writes, replacing all existing blocks.
        /// </summary>
        public void Load(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);

            int count = reader.ReadInt32();

            _blocks = new List<byte[]>();
            
            for  (int i=0; i< count; ++i)
            {
                int len = reader.ReadInt32();
                // Each block gets a full BLOCKSIZE buffer even when fewer bytes were saved, so
                // appends can continue into the last block.
                byte[] buffer = new byte[BLOCKSIZE];
                Buffer.BlockCopy(reader.ReadBytes(len), 0, buffer, 0, len);
                _blocks.Add(buffer);
            }

            _blockOffset = reader.ReadInt32();

            // With zero blocks _currentBuffer keeps its old value; the restored _blockOffset then
            // decides whether the next Add makes a new block.
            if(_blocks.Count > 0)
                _currentBuffer = _blocks[_blocks.Count - 1];

            _count = reader.ReadInt32();
        }
	
	    public uint Add(byte[] data)
	    {
	        // Twelve bytes is the largest header (two four-byte lengths and a four-byte id), so a
	        // header never has to span two blocks, which ReadLength and ReadId cannot follow.
	        if(_blockOffset+12 > BLOCKSIZE)
	            AddBlock();
	
	        // Example: with three blocks and _blockOffset 100, the id is 2*4096+100 = 8292.
	        uint blockNumber = (uint)((_blocks.Count-1)*BLOCKSIZE+_blockOffset);
	        WriteLength(data.Length, false);
	        WriteData(data);
		    _count++;
		
	        return blockNumber;
	    }
	
	    /// <summary>
	    /// Returns the id of the record after the one at id by adding its header size and stored
	    /// byte count; ids are linear, so bytes that ran into the next block need no special case.
	    /// </summary>
	    public uint GetNext(uint id)
	    {
	        byte[] buffer = _blocks[(int)(id/BLOCKSIZE)];
	
	        int len;
	        int offset = (int)(id%BLOCKSIZE);
	        bool isPrefix;
	        int prefixOffset = offset;
	        
		    len = ReadLength(buffer, ref offset, out isPrefix);
	
	        if(isPrefix)
	        {
	            ReadId(buffer, ref offset);
	            int prefixLen;
	            prefixLen = ReadLength(buffer, ref offset, out isPrefix);
	            // A prefix record stores only the bytes after the borrowed part, so the skip uses
	            // the second length.
	            id += (uint)prefixLen + (uint)(offset - prefixOffset);
	            
	        }else
	        {
	            id += (uint)len + (uint)(offset - prefixOffset);
	        }
	
	        // Mirrors the check in Add: when fewer than 12 bytes remain, the next record was
	        // written at the start of the next block. Example: id 4090 becomes 4096.
	        if((id%BLOCKSIZE+12)>BLOCKSIZE)
	        {
	            // go to the next block
	            id = (id/BLOCKSIZE+1)*BLOCKSIZE;
	        }
	
	        return id;
	    }
	
	    public byte[] GetData(uint id)
	    {
	        byte[] buffer = _blocks[(int)(id/BLOCKSIZE)];
	
	        int offset = (int)(id%BLOCKSIZE);
	
	        bool isPrefix;
	        int len = ReadLength(buffer, ref offset, out isPrefix);
	
	        // Here len is the number of bytes borrowed from the referenced record and prefixLen
	        // the number stored after the header.
	        if(isPrefix)
	        {
	            // recursive call
	            uint prefixId = ReadId(buffer, ref offset);
	            int prefixLen;
	            bool tmp;
	            prefixLen = ReadLength(buffer, ref offset, out tmp);
	
	            byte[] concat = new byte[len+prefixLen];
	            // Fills the array from the referenced record first (copying stops at the array's
	            // end), then writes the stored tail over it from position len on.
	            GetData(concat,0, prefixId);
	            ReadData(concat, len, (int)(id/BLOCKSIZE), offset, prefixLen);
	
	            return concat;
	        }
	        
	        byte[] data = new byte[len];
	
	        ReadData(data, 0, (int)(id/BLOCKSIZE), offset, len);

	        return data;
	    }
	
	    /// <summary>
	    /// Writes the record at id into data from offset. In the prefix case the referenced record
	    /// is copied in full up to data.Length before the stored tail goes to offset+len, so when
	    /// the array is larger, bytes after the record's end can receive the referenced record's
	    /// remainder.
	    /// </summary>
	    public void GetData(byte[] data, int offset, uint id)
	    {
	        byte[] buffer = _blocks[(int)(id/BLOCKSIZE)];
	
	        int bufferPos = (int)(id%BLOCKSIZE);
	
	        bool isPrefix;
	        int len = ReadLength(buffer, ref bufferPos, out isPrefix);
		    if(isPrefix)
	        {
	            // recursive call
	            uint prefixId = ReadId(buffer, ref bufferPos);
	            int prefixLen;
	            bool tmp;
	            prefixLen = ReadLength(buffer, ref bufferPos, out tmp);
		        GetData(data,offset, prefixId);
		        ReadData(data, offset+len, (int)(id/BLOCKSIZE), bufferPos, prefixLen);
		
		    }else
		    {
		        ReadData(data, offset, (int)(id/BLOCKSIZE), bufferPos, len);
		    }
	    }
	
	    /// <summary>
	    /// Stores data, borrowing leading bytes from the record at prefixId or from a record behind
	    /// it, and returns the new id.
	    /// </summary>
	    public uint Add(byte[] data, uint prefixId)
	    {
	        int bytesInCommon;
	        List<PrefixInfo> pi = new List<PrefixInfo>();
	            
	        // Compare fills pi with one entry per record visited along the reference chain,
	        // deepest first, each holding how many leading bytes of data match that record.
	        Compare(data, prefixId, _maxRecursion, out bytesInCommon, pi, true);
	
	        int prefixLen = bytesInCommon;
	
	        // A prefix header needs at least six bytes (one-byte length, four-byte id, one-byte
	        // length), so with six or fewer matching bytes a plain record is stored.
	        if(bytesInCommon<=6)
	            return Add(data);
	
	        if(_blockOffset+12 > BLOCKSIZE)
	            AddBlock();
	
	        int i;
	        // Takes the deepest record whose match is within four bytes of the best; the outermost
	        // entry equals bytesInCommon, so the loop stops there at the latest. Example: best 20
	        // with entries {A,18},{B,20} picks A and borrows 18 bytes.
	        for(i = 0; i < pi.Count; ++i)
	        {
	            if(pi[i].prefix + 4 >= bytesInCommon)
	            {
	                prefixId = pi[i].id;
	                prefixLen = pi[i].prefix;
	                break;
	            }
	        }

	        uint blockNumber = (uint)((_blocks.Count-1)*BLOCKSIZE+_blockOffset);

	        // Layout: borrowed count with the prefix flag, the referenced id, then the length and
	        // bytes of the rest.
	        WriteLength(prefixLen, true);
	        WriteId(prefixId); 
	        WriteLength(data.Length - prefixLen, false);
	        
	        WriteData(data, prefixLen);
		    _count++;
		
		    return blockNumber;
	    }
	
	    /// <summary>
	    /// Negative when data sorts before the record at id, positive after, zero equal; with
	    /// isPrefix, data that matches the record's start in full but is shorter counts as equal.
	    /// One more reference level than Add is allowed, since Add can link a new record to any
	    /// record its own Compare reached.
	    /// </summary>
	    public int Compare(byte[] data, uint id, bool isPrefix, bool caseSensitive)
	    {
	        int bytesInCommon;
	        int ret = Compare(data, id, _maxRecursion+1, out bytesInCommon, null, caseSensitive);
	        if(isPrefix && Math.Sign(ret) == -1 && bytesInCommon == data.Length)
		        ret = 0;
		    return ret;
	    }
	
	    private void AddBlock()
	    {
	        _currentBuffer = new byte[BLOCKSIZE];
	        _blocks.Add(_currentBuffer);
	        _blockOffset = 0;
	    }
	
	    /// <summary>
	    /// One step of the reference chain: a record id and how many leading bytes of data match
	    /// it.
	    /// </summary>
	    private class PrefixInfo
	    {
	        public uint id;
	        public int prefix;
	    }
		
	    
	    /// <summary>
	    /// Compares data with the record at id, following prefix references down maxRecursion
	    /// levels; past the limit it reports zero matching bytes and result 0. bytesInCommon is the
	    /// count of leading bytes of data equal to the record.
	    /// </summary>
	    private int Compare(byte[] data, uint id, int maxRecursion, out int bytesInCommon, List<PrefixInfo> pi, bool caseSensitive)
	    {
	        if(maxRecursion<0)
	        {
	            bytesInCommon = 0;
	            return 0;
	        }
	
	        byte[] compareBuffer = _blocks[(int)(id/BLOCKSIZE)];
	        int offset = (int)(id%BLOCKSIZE);
	
	        bool isPrefix;
	        int dsLength = ReadLength(compareBuffer, ref offset, out isPrefix);
	
	        if(isPrefix)
	        {
	            uint prefixId = ReadId(compareBuffer, ref offset);
	            int prefixInCommon, dsInCommon;
	
	            int bytesToCompare;
	
	            int prefixResult = Compare(data, prefixId,
	                maxRecursion-1, out prefixInCommon, pi, caseSensitive);
	
	            // Data diverges inside the borrowed part, so the referenced record's result stands
	            // and the match ends at prefixInCommon.
	            if(dsLength>prefixInCommon)
	            {
	                bytesInCommon = Math.Min(dsLength, prefixInCommon);
	                
	                if(pi!=null)
	                    pi.Add(new PrefixInfo(){id=id, prefix = bytesInCommon} );

	                return prefixResult;
	            }
	
	            // Data matched every borrowed byte, so comparison continues at position dsLength
	            // against the stored tail.
	            bytesToCompare = ReadLength(compareBuffer, ref offset, out isPrefix);
	            int result = CompareData(data, dsLength, (int)(id/BLOCKSIZE), offset, 
		            bytesToCompare, out dsInCommon, caseSensitive);
	
	            if(pi!=null)
	                pi.Add(new PrefixInfo(){id=id, prefix = dsInCommon} );
	
	            bytesInCommon = dsInCommon;
	            return result;
	        }else
	        {
	            int result = CompareData(data, 0 , (int)(id/BLOCKSIZE), offset, dsLength, out bytesInCommon, caseSensitive);
	                
	            if(pi!=null)
	                pi.Add(new PrefixInfo(){id = id, prefix=bytesInCommon});

	            return result;
	        }
	    }
	
	    /// <summary>
	    /// Compares data from dataOffset with length stored bytes starting at blockOffset, crossing
	    /// into later blocks; bytesInCommon is the absolute position in data where the match ends.
	    /// After a full match, data of 5 bytes against 8 stored gives 5-0-8 = -3, equal lengths
	    /// give 0, longer data gives 1.
	    /// </summary>
	    private int CompareData(byte[] data, int dataOffset, int blockNumber, int blockOffset, int length, out int bytesInCommon, bool caseSensitive)
	    {
	        byte[] b = _blocks[blockNumber];
	        int lengthOffset = dataOffset;
	        while(dataOffset < Math.Min(data.Length, lengthOffset+length))
	        {
	            // Each pass is limited by the bytes left in the current block, in data, and in the
	            // stored run.
	            int max = Math.Min(Math.Min(BLOCKSIZE - blockOffset, data.Length - dataOffset), lengthOffset + length - dataOffset);
	            for(int i = 0; i < max; ++i)
	            {
	                int result;
	                result = caseSensitive ?
		                data[dataOffset++] - b[blockOffset++] :
		                g_ci[data[dataOffset++]] - g_ci[b[blockOffset++]];
		
	                if(result!=0)
	                {
	                    // dataOffset was already advanced past the differing byte.
	                    bytesInCommon = dataOffset-1;
	                    return result;
	                }
	            }
	
	            if(blockOffset == BLOCKSIZE)
	            {
	                b = _blocks[++blockNumber];
	                blockOffset = 0;
	            }
	        }
	        
	        bytesInCommon = dataOffset;
	       
	        if(dataOffset<data.Length) // "longer" but has same prefix
	            return 1; 
	
	        return dataOffset-lengthOffset-length; // "shorter" but has same prefix
	    }	
	    
	    /// <summary>
	    /// Copies length stored bytes into data at dataOffset, moving to the next block when one
	    /// ends; copying stops early at the end of data.
	    /// </summary>
	    private void ReadData(byte[] data, int dataOffset, int blockNumber, int blockOffset, int length)
	    {
	        byte[] t = _blocks[blockNumber];
	
	        int end = Math.Min(data.Length, dataOffset + length);
	        while(dataOffset < end)
	        {
	            int read = Math.Min(BLOCKSIZE - blockOffset, end - dataOffset);
	            Buffer.BlockCopy(t, blockOffset, data, dataOffset, read);
	            dataOffset += read;
	            blockOffset += read;
	
                if (blockOffset == BLOCKSIZE)
                {
                    blockNumber++;
                    t = _blocks[blockNumber];
                    blockOffset = 0;
                }
            }
	    }	
	    	
	    /// <summary>
	    /// Big-endian four bytes; ReadId reads them back in the same order.
	    /// </summary>
	    private void WriteId(uint id)
	    {
	        for(int i = 0; i < 4; ++i)
	            _currentBuffer[_blockOffset++] =
	                (byte)((id >> (3-i)*8) & 255);
	    }
	
	    /// <summary>
	    /// Writes the header ReadLength decodes: values below 32 take one byte, below 8192 two,
	    /// below 2097152 three, larger four, and the prefix forms add bit 128. Example: 300 without
	    /// the flag becomes 33, 44.
	    /// </summary>
	    private void WriteLength(int len, bool isPrefix)
	    {
	        if(isPrefix)
	        {
	            if(len<32)
	            {
		            _currentBuffer[_blockOffset++] = (byte) (len | 128);
		            return;
	            }
	
	            if(len<8192)
	            {
		            _currentBuffer[_blockOffset++] = (byte) ((len & 7936)>>8 | 160);
		            _currentBuffer[_blockOffset++] = (byte) (len & 255);
		            return;
	            }
	
	            if(len<2097152)
	            {
		            _currentBuffer[_blockOffset++] = (byte) ((len & 2031616)>>16 | 192);
		            _currentBuffer[_blockOffset++] = (byte) ((len & 65280)>>8);
		            _currentBuffer[_blockOffset++] = (byte) (len & 255);
		            return;
	            }
	
	            _currentBuffer[_blockOffset++] = (byte) ((len & 520093696)>>24 | 224);
	            _currentBuffer[_blockOffset++] = (byte) ((len & 16711680)>>16);
	            _currentBuffer[_blockOffset++] = (byte) ((len & 65280)>>8);
	            _currentBuffer[_blockOffset++] = (byte) (len & 255);
	            return;
	        }
	
	        if(len<32)
	        {
	            _currentBuffer[_blockOffset++] = (byte) len;
	            return;
	        }
	
	        if(len<8192)
	        {
	            _currentBuffer[_blockOffset++] = (byte) ((len & 7936)>>8 | 32);
	            _currentBuffer[_blockOffset++] = (byte) (len & 255);
	            return;
	        }
	
	        if(len<2097152)
	        {
	            _currentBuffer[_blockOffset++] = (byte) ((len & 2031616)>>16 | 64);
	            _currentBuffer[_blockOffset++] = (byte) ((len & 65280)>>8);
	            _currentBuffer[_blockOffset++] = (byte) (len & 255);
	            return;
	        }
	
	        _currentBuffer[_blockOffset++] = (byte) ((len & 520093696)>>24 | 96);
	        _currentBuffer[_blockOffset++] = (byte) ((len & 16711680)>>16);
	        _currentBuffer[_blockOffset++] = (byte) ((len & 65280)>>8);
	        _currentBuffer[_blockOffset++] = (byte) (len & 255);
	    }
	
	    private uint ReadId(byte[] buffer, ref int offset)
	    {
	        uint id = 0;
	        for(int i= 0; i < 4;++i)
	            id = (id<<8) + buffer[offset++];
	        return id;
	    }
	
	    private int ReadLength(byte[] buffer, ref int offset, out bool isPrefix)
	    {
	        // the top three bits of the first byte hold the prefix flag and
	        // the number of further bytes; the value follows most significant byte first.
	
	        byte enc = buffer[offset++];
	        int value = enc & 31; // mask off prefix
	        // Bits 5 to 7 give 0 to 7; 4 and up means the prefix bit is set, and subtracting 4
	        // leaves the extra byte count. Example: 148 gives value 20, prefix, no extra bytes.
	        int len = (enc & 254)>>5; // length of length
	
	        if(len < 4)
	        {
	            isPrefix = false;
	        }else
	        {
	            isPrefix = true;
	            len -= 4;
	        }
	
	        for(int i = 0; i < len; ++i)
	        {
	            value = (value << 8) + buffer[offset++];
	        }
	        return value;
	    }
	
	    private void WriteData(byte[] data)
	    {
	        WriteData(data, 0);
	    }
	
	    /// <summary>
	    /// Appends data from offset to its end, starting a new block whenever the current one
	    /// fills, so a record ending exactly at a block's end leaves an empty new block as the next
	    /// write position.
	    /// </summary>
	    private void WriteData(byte[] data, int offset)
	    {
	        while(offset<data.Length)
	        {
		        int max = Math.Min(BLOCKSIZE - _blockOffset, data.Length - offset);
	                    
		        for(int i = 0; i < max; ++i)
		        {
		            _currentBuffer[_blockOffset++] = data[offset++];
		        }
	
	            if(_blockOffset == BLOCKSIZE)
	            {
	                AddBlock();
	            }
	        }
	    }
	
	    /// <summary>
	    /// Case-folding table indexed by byte, filled by the static constructor.
	    /// </summary>
	    private static byte[] g_ci;
    }
}
