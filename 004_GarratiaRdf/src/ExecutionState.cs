/*
 * Holds a numbered state with its per-state positions and an optional disposable cookie; NextState
 * clears the positions and advances the number, which starts at 1.
 */
using Wintellect.PowerCollections;
using System;
using System.Diagnostics.Contracts;

namespace Garratia.Rdf {
	
	[ContractVerification(false)]
	internal class ExecutionState{
		public int CurrentDataSource{get; set;}
		public int CurrentOffset{get; set;}
		public IDisposable DataSourceCookie;
		public int State{get; set;}
		public int PatternOffset{get; set;}
		public OrderedMultiDictionary<Statement, TableRow> Patterns{get; set;}

		internal void FreeCookie(){
			if(DataSourceCookie != null)
				DataSourceCookie.Dispose();
			// Nulling the field lets FreeCookie run again without a second Dispose.
			DataSourceCookie = null;
		}
		internal ExecutionState()
		{
			CurrentDataSource = 0;
			CurrentOffset = 0;
			State = 1;
			PatternOffset = 0;
		}

		internal void NextState()
		{
			CurrentDataSource = 0;
			CurrentOffset = 0;
			PatternOffset = 0;
			State++;
		}

	}

}
