/*
 * Reads and writes 32-bit unsigned values in big-endian byte order at a given offset, so keys
 * built from them sort bytewise in numeric order.
 */
namespace Garratia.Rdf
{
  public class BufferUtil
  {
    public static void SetBufferUint(byte[] buf, int offset, uint value)
    {
      buf[offset] = (byte)(value >> 24);
      buf[offset + 1] = (byte)((value >> 16) & 0xFF);
      buf[offset + 2] = (byte)((value >> 8) & 0xFF);
      buf[offset + 3] = (byte)((value >> 0) & 0xFF);
    }

    public static uint GetBufferUint(byte[] buf, int offset)
    {
      return (uint)((buf[offset] << 24) + (buf[offset + 1] << 16) + (buf[offset + 2] << 8) + (buf[offset + 3]));
    }
  }
}
