/*
 * Declares an in-memory graph that maps RdfValues and raw bytes to uint handles and back, counts
 * and lists statements by four handles, and hands out reader generations, plus a query hook
 * interface, abort and trace callbacks and a serialization interface.
 */
using System;
using System.Collections.Generic;

namespace Garratia.Rdf
{
	public interface IInMemoryGraph
	{
		double GetCount(uint c, uint s, uint p, uint o);

		/// <summary>
		/// Reports success as a bool and returns the handle through the out parameter.
		/// </summary>
		bool GetHandle(Dictionary<RdfValue, uint> handleCache,
			RdfValue val, out uint handle, int generation);

		uint GetHandle(RdfValue val);

		uint GetHandle(byte[] data);

		byte[] GetBytes(uint id);

		RdfValue GetValue(uint handle, Dictionary<uint, RdfValue> reverseHandleCache, int generation);

		int GetReader();
		void ReleaseReader(int generation);

		IEnumerable<uint[]> GetStatements(uint c, uint s, uint p, uint o, QueryContext ctx);

		int Arity { get; }
		bool FullTextEnabled { get; }
		bool IsCaseInsensitiveIndexEnabled { get; }
	}

	public interface IQueryDelegate
	{
		AbstractQuery OnBeforeExecute(ClientModel model, AbstractQuery query, AbstractQueryCompilerOptions options);
	}

	public delegate bool IsAborted();
	public delegate void Trace(String line);

	public interface IRdfSerializable
	{
		void GetData(RdfSerializer serializer);
	}
}
