/*
 * Writes the contents of an InMemoryHandleGraph to binary files or writers. It emits
 * handle-to-value pairs and statements, and each handle is written as a short length of 16
 * followed by 16 raw bytes.
 */
using Wintellect.PowerCollections;


namespace Garratia.Rdf
{
	public class InMemoryHandleGraphSerializer
	{
		private InMemoryHandleGraph _partition;


		public InMemoryHandleGraphSerializer (InMemoryHandleGraph partition)
		{
			_partition = partition;
		}

		public void WriteHandles (string file)
		{
			using (System.IO.FileStream str = System.IO.File.Open (file, System.IO.FileMode.Create))
			{
				WriteHandles (new System.IO.BinaryWriter (str));
				str.Close ();
			}
		}

		public void WriteHandles (System.IO.BinaryWriter bw)
		{
			foreach (RdfValue handle in _partition.Handles.Keys)
			{
				WriteHandle (handle, _partition.Handles[handle], bw);
			}
		}

		public void WriteStatements (string file)
		{
			using (System.IO.FileStream str = System.IO.File.Open (file, System.IO.FileMode.Create))
			{
				WriteStatements (new System.IO.BinaryWriter (str));
				str.Close ();
			}
		}

		public void WriteStatements (System.IO.BinaryWriter bw)
		{
			foreach (Statement st in _partition.GetStatements ())
			{
				WriteStatement (st, bw);
			}
		}


		private void WriteHandle (RdfValue handle, RdfValue value, System.IO.BinaryWriter bw)
		{
			// Record layout: short 16, the 16 handle bytes, an int32 value length, then the value
			// bytes. A value that is itself an RdfHandle is written as its raw handle bytes.
			bw.Write ((short)16);
			bw.Write (((RdfHandle) handle).Handle, 0, 16);
			byte[] buffer = ToByteArray (value);
			bw.Write (buffer.Length);
			bw.Write (buffer, 0, buffer.Length);
		}

		private void WriteStatement (Statement st, System.IO.BinaryWriter bw)
		{
			// Writes the last Arity of the four statement slots; with Arity 3 these are slots 1, 2
			// and 3.
			for (int i = 4 - _partition.Arity; i < 4; i++)
			{
				bw.Write ((short)16);
				bw.Write (((RdfHandle)st[i]).Handle, 0, 16);
			}
		}


		private static byte[] ToByteArray (RdfValue value)
		{
			if (value is RdfHandle)
				return ((RdfHandle) value).Handle;
			return RdfValue.ToBytes (value);
		}
	}


}
