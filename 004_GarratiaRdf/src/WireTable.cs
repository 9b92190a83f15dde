/*
 * Stores a table of RdfValues compactly. Each distinct serialized cell value is interned once in a
 * string tree, and each row is kept as bytes holding one 4-byte big-endian handle per cell. A null
 * cell is stored as the URI _wtn_ and read back as null. Rows can be read as TableRow values
 * decoded through a per-handle cache, as raw id arrays, or as Statements. The table serializes to
 * a header, the string tree, the row store and the column names, or to Base64 text of that, and
 * implicit conversions link it to Table, DataSource and RdfValue.
 */
namespace Garratia.Rdf
{
  using System;
  using System.Collections.Generic;
  using System.IO;

  public class WireTable
  {
    /// <summary>
    /// Holds each distinct serialized cell once; row bytes refer to it only by handle.
    /// </summary>
    StringTree _strings;
    DataManager _rows = new DataManager(-1);
    List<string> _columnNames = new List<string>();

    /// <summary>
    /// Decoded values keyed by string handle, so a repeated cell is decoded once; cleared on Load
    /// because handles then refer to the new tree.
    /// </summary>
    Dictionary<uint, RdfValue> _valueCache = new Dictionary<uint, RdfValue>();
    /// <summary>
    /// Maps serialized bytes to their handle by content through ByteArrayComparer, so equal values
    /// reuse one handle without another tree insert.
    /// </summary>
    Dictionary<byte[], uint> _handleCache = new Dictionary<byte[],uint>(new ByteArrayComparer());
    public WireTable()
    {
      _strings = new StringTree();
    }

    public WireTable(int maxCompressionDepth)
    {
      _strings = new StringTree(maxCompressionDepth);
    }

    public List<string> ColumnNames
    {
      get { return _columnNames; }
    }

    #region Conversion

    /// <summary>
    /// Wraps the Base64 text from Save() in an RdfLiteral; a null table converts to null, and
    /// FromString rebuilds a table from that text.
    /// </summary>
    public static implicit operator RdfValue(WireTable wireTable)
    {
      if (wireTable == null)
      {
        return null;
      }

      return (RdfLiteral)wireTable.Save();
    }

    public static WireTable FromString(string s)
    {
      WireTable table = new WireTable();
      table.Load(s);
      return table;
    }

    #endregion

    #region Add

    public void Add(IEnumerable<TableRow> rows)
    {
      foreach (TableRow row in rows)
      {
        Add(row);
      }
    }

    public int Count
    {
      get { return _rows.Count; }
    }

    /// <summary>
    /// Converts each cell to bytes, with null written as the _wtn_ URI, interns it and packs the
    /// handles; a 3-cell row becomes 12 bytes.
    /// </summary>
    public void Add(TableRow row)
    {
      uint[] col = new uint[row.Count];
      for (int i = 0; i < col.Length; i++)
      {
        col[i] = GetHandle(GetBytes(row[i]));
      }

      byte[] buf = new byte[row.Count * 4];
      for (int i = 0; i < row.Count; i++)
      {
        BufferUtil.SetBufferUint(buf, i * 4, col[i]);
      }

      _rows.Add(buf);
    }

    /// <summary>
    /// Takes the ids as handles already in the string tree, such as those from GetRowsAsIds or
    /// GetHandle, and stores them without a lookup.
    /// </summary>
    public void Add(uint[] row)
    {
      byte[] buf = new byte[row.Length * 4];
      for (int i = 0; i < row.Length; i++)
      {
        BufferUtil.SetBufferUint(buf, i * 4, row[i]);
      }

      _rows.Add(buf);
    }

    /// <summary>
    /// Each byte array is taken as already serialized value bytes and interned as it is.
    /// </summary>
    public void Add(byte[][] row)
    {
      uint[] col = new uint[row.Length];
      for (int i = 0; i < col.Length; i++)
      {
        col[i] = GetHandle(row[i]);
      }

      byte[] buf = new byte[row.Length * 4];
      for (int i = 0; i < row.Length; i++)
      {
        BufferUtil.SetBufferUint(buf, i * 4, col[i]);
      }

      _rows.Add(buf);
    }

    /// <summary>
    /// Inserts at generation 0, the same generation the readers use, and only when the bytes are
    /// not yet cached.
    /// </summary>
    public uint GetHandle(byte[] data)
    {
      uint handle;
      if (!_handleCache.TryGetValue(data, out handle))
      {
        _strings.Insert(data, out handle, 0);
        _handleCache[data] = handle;
      }
      return handle;
    }

    /// <summary>
    /// Copies every row first and then the column names in index order.
    /// </summary>
    public static implicit operator WireTable(Table table)
    {
      WireTable wire = new WireTable();
      foreach (TableRow row in table.GetRows())
      {
        wire.Add(row);
      }

      for (int i = 0; i < table.ColumnCount; i++)
      {
        wire.ColumnNames.Add(table.GetColumnName(i));
      }

      return wire;
    }

    /// <summary>
    /// Each statement becomes one row, and no column names are set.
    /// </summary>
    public static implicit operator WireTable(DataSource ds)
    {
      WireTable wire = new WireTable();
      foreach (Statement statement in ds.GetStatements())
      {
        wire.Add(statement);
      }

      return wire;
    }

    /// <summary>
    /// The column count comes from the first row, or from the column names when there are no rows.
    /// Only the first min(names, columns) names are applied.
    /// </summary>
    public static implicit operator Table(WireTable wt)
    {
      Table table = null;
      foreach (TableRow row in wt.GetRows())
      {
        if (table == null)
        {
          table = new Table(row.Count);
        }

        table.AddRow(row);
      }

      if (table == null)
      {
        table = new Table(wt.ColumnNames.Count);
      }

      for (int i = 0; i < Math.Min(wt.ColumnNames.Count, table.ColumnCount); i++)
      {
        table.SetColumnName(i, wt.ColumnNames[i]);
      }

      return table;
    }

    /// <summary>
    /// Walks the row store from handle 0 through GetNext for Count rows. Each row has data length /
    /// 4 cells, decoded through the value cache.
    /// </summary>
    public IEnumerable<TableRow> GetRows()
    {
      uint handle = 0;
      for (int i = 0; i < _rows.Count; i++)
      {
        byte[] data = _rows.GetData(handle);
        TableRow row = new TableRow(data.Length / 4);
        for (int j = 0; j < row.Count; j++)
        {
          row[j] = GetValue(BufferUtil.GetBufferUint(data, j * 4), 0);
        }
        yield return row;
        handle = _rows.GetNext(handle);
      }
    }

    public byte[] GetBytes(uint id)
    {
      return _strings.GetData(id, 0);
    }

    /// <summary>
    /// Same walk as GetRows, but returns the raw handles without decoding them.
    /// </summary>
    public IEnumerable<uint[]> GetRowsAsIds()
    {
      uint handle = 0;
      for (int i = 0; i < _rows.Count; i++)
      {
        byte[] data = _rows.GetData(handle);
        uint[] row = new uint[data.Length / 4];
        for (int j = 0; j < row.Length; j++)
        {
          row[j] = BufferUtil.GetBufferUint(data, j * 4);
        }
        yield return row;
        handle = _rows.GetNext(handle);
      }
    }

    public IEnumerable<Statement> GetStatements()
    {
      uint handle = 0;
      for (int i = 0; i < _rows.Count; i++)
      {
        byte[] data = _rows.GetData(handle);
        int columns = data.Length / 4;
        // Only 3- or 4-column rows form statements. Columns are right-aligned: with 3 columns, j =
        // 0 goes to slot 1 and slot 0 keeps its default.
        if (columns != 3 && columns != 4)
        {
          throw new IOException("Serialized table has wrong number of columns to be statements");
        }
        Statement statement = new Statement();
        for (int j = 0; j < columns; j++)
        {
          statement[j + 4 - columns] = GetValueFromBytes(_strings.GetData(BufferUtil.GetBufferUint(data, j * 4), 0));
        }
        yield return statement;
        handle = _rows.GetNext(handle);
      }
    }

    #endregion

    #region Serialization

    /// <summary>
    /// Layout: the bytes 'w', 't' and 0, then the string tree, the row store, an Int32 name count
    /// and each name as a BinaryWriter length-prefixed string. Load reads them back in this order.
    /// </summary>
    public void Save(Stream stream)
    {
      stream.WriteByte((byte)'w');
      stream.WriteByte((byte)'t');
      stream.WriteByte((byte)0);

      _strings.Save(stream);
      _rows.Save(stream);

      BinaryWriter writer = new BinaryWriter(stream);

      writer.Write(_columnNames.Count);
      for (int i = 0; i < _columnNames.Count; i++)
      {
        writer.Write(_columnNames[i]);
      }
    }

    /// <summary>
    /// Throws FormatException before changing any state if the three header bytes differ. Both
    /// caches are cleared because old handles would map to the wrong values.
    /// </summary>
    public void Load(Stream stream)
    {
      if (stream.ReadByte() != 'w') { throw new FormatException(); }
      if (stream.ReadByte() != 't') { throw new FormatException(); }
      if (stream.ReadByte() != 0) { throw new FormatException(); }

      _strings.Load(stream);
      _rows.Load(stream);
      _valueCache.Clear();
      _handleCache.Clear();

      _columnNames = new List<string>();
      BinaryReader reader = new BinaryReader(stream);
      int count = reader.ReadInt32();
      for (int i = 0; i < count; i++)
      {
        _columnNames.Add(reader.ReadString());
      }
    }

    /// <summary>
    /// Base64 of the binary Save output; Load(string) reverses it.
    /// </summary>
    public string Save()
    {
      MemoryStream ms = new MemoryStream();
      Save(ms);
      return Convert.ToBase64String(ms.ToArray());
    }

    public void Load(string s)
    {
      MemoryStream ms = new MemoryStream(Convert.FromBase64String(s));
      Load(ms);
    }

    private RdfValue GetValue(uint node, int generation)
    {
      if (!_valueCache.ContainsKey(node))
      {
        _valueCache[node] = GetValueFromBytes(_strings.GetData(node, generation));
      }
      return _valueCache[node];
    }

    private RdfValue GetValueFromBytes(byte[] buf)
    {
      RdfValue val = RdfValue.FromBytes(buf);
      // A URI whose value is _wtn_ is how GetBytes(RdfValue) encodes null, so it decodes back to
      // null.
      if (val is RdfUri && val.Value == "_wtn_")
      {
        return null;
      }
      else
      {
        return val;
      }
    }

    private byte[] GetBytes(RdfValue value)
    {
      if (value == null) { value = new RdfUri("_wtn_"); }
      return RdfValue.ToBytes(value);
    }
    #endregion
  }

  public class ByteArrayComparer : IEqualityComparer<byte[]>
  {
    #region IEqualityComparer<byte[]> Members

    /// <summary>
    /// Content equality: the same length and every byte equal.
    /// </summary>
    public bool Equals(byte[] x, byte[] y)
    {
      if (x.Length != y.Length) { return false; }
      for (int i = 0; i < x.Length; i++)
      {
        if (x[i] != y[i]) { return false; }
      }
      return true;
    }

    /// <summary>
    /// 32-bit FNV-1a: each byte is XORed in and then multiplied by the FNV prime; an empty array
    /// hashes to the offset basis.
    /// </summary>
    public int GetHashCode(byte[] obj)
    {
      uint hash = 2166136261;
      for (int i = 0; i < obj.Length; i++)
      {
        hash ^= obj[i];
        hash *= 16777619;
      }
      return (int)hash;
    }

    #endregion
  }
}
