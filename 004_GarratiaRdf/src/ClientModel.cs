/*
 * Holds a set of named data sources, the query functions registered by name, parser and compiler
 * options, caches and optional query hooks, and runs queries against them. A text query goes
 * through Query<T>, which builds a parser of type T with this model's ParserOptions, may
 * auto-parameterize it, parses it into an AbstractQuery and binds parameters. Query(AbstractQuery)
 * then applies OnBeforeExecuteQuery (delegate, data source hooks, rewriter), compiles through
 * GetCompiler and executes. The RdfSerializer constructor reads back the same "uri",
 * "datasources", "queryDelegate", "queryRewriter" and "namespaces" entries that GetData writes.
 * Dispose hands the model back to its pool when one is attached.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using Garratia.Sparql;
using Garratia.Sparql.XSparql;
using Wintellect.PowerCollections;
using System.Collections.Generic;

namespace Garratia.Rdf {
	/// <summary>
	/// A client-side model that holds data sources, registers query functions and executes queries.
	/// </summary>
	public class ClientModel : Model, IDisposable {
		/// <summary>
		/// Initializes a new instance of the <see cref="ClientModel"/> class.
		/// </summary>
		public ClientModel() : base() {
			// The dictionary is given this model as its owner before any function registration or
			// data source use.
			m_datasources = new DataSourceDictionary(this);
            // The pool constructor chains here through this(), so every instance, pooled or not,
            // ends up with the built-in functions registered.
            RegisterFunctions();
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientModel"/> class.
        /// </summary>
        /// <param name="pool">The pool.</param>
		public ClientModel(ClientModelPool pool) : this() {
			// Runs after this(), so functions are already registered; the stored pool is what
			// Dispose later releases to.
			m_clientModelPool = pool;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ClientModel"/> class.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		public ClientModel(RdfSerializer serializer) : base(serializer) {
			// Reads the "uri" attribute written by GetData; if that yields no URI, the
			// serializer's current URI is used instead, mirroring GetData, which writes CurrentUri
			// when Uri is null.
			Uri = (RdfUri)serializer.GetAttribute<string>((RdfUri)"uri");
            if(Uri == null) {
                Uri = serializer.CurrentUri;
            }
			// Must exist before the loop below fills it from the serialized list.
			m_datasources = new DataSourceDictionary(this);
			// GetData stores each entry with the key's string Value, so each key is cast back to
			// RdfUri here when rebuilding the dictionary.
			List<DictionaryEntry<DataSource> > arr = serializer.GetListRelation<DictionaryEntry<DataSource>>((RdfUri)"datasources");
            foreach(DictionaryEntry<DataSource> be in arr) {
                m_datasources.Add((RdfUri)be.Key, be.Value);
            }

			// The relation is read as IRdfSerializable and cast to IQueryDelegate; a null relation
			// stays null and leaves delegation off.
			QueryDelegate = (IQueryDelegate)serializer.GetRelation<IRdfSerializable>((RdfUri)"queryDelegate");
			_queryRewriter = serializer.GetRelation<RuleRewriter>((RdfUri)"queryRewriter");
			// GetData stores namespaces as lines of the form "prefix ex: <u>" followed by CRLF.
			string nsxml = serializer.GetAttribute<string>((RdfUri)"namespaces");
			if(!string.IsNullOrEmpty(nsxml)) {
				// Any exception is swallowed, so a malformed prefix block leaves prefixes
				// unrestored or only partly restored instead of failing the whole load.
				try {
					// A "select 1" body is appended so the prefix block forms a complete parsable
					// query; the parsed expression's Namespaces then carry each declared prefix,
					// e.g. "ex" mapped to its URI.
					SparqlExpression stsp = SparqlExpression.Parse(string.Format("{0}\r\nselect 1", nsxml));
					foreach(string ns in stsp.Namespaces.Keys) {
						// Indexer assignment overwrites a prefix of the same name rather than
						// throwing on a duplicate.
						ParserOptions.Namespaces[ns] = stsp.Namespaces[ns];
					}
				} catch(Exception) {
				}
			}
            // Registered last in this constructor, after data sources, hooks and prefixes have
            // been restored.
            RegisterFunctions();
		}

        /// <summary>
        /// Exports the state of this model to a serializer for external serialization to some data source.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
		public override void GetData(RdfSerializer serializer) {
			// Without a Uri, the serializer's current URI is written, so the reading constructor
			// always finds a "uri" attribute.
			if(Uri == null) {
				serializer.AddAttribute((RdfUri)"uri", serializer.CurrentUri.Value);
			} else {
				serializer.AddAttribute((RdfUri)"uri", Uri.Value);
			}
			// serialize out the data sources
			List<DictionaryEntry<DataSource> > data = new List<DictionaryEntry<DataSource>>();
            // Keys are stored as their string Value inside DictionaryEntry objects; the
            // constructor converts them back to RdfUri.
            foreach(RdfUri key in m_datasources.Keys) {
                data.Add(new DictionaryEntry<DataSource>(key.Value, m_datasources[key]));
            }
            serializer.AddRelation<DictionaryEntry<DataSource>>((RdfUri)"datasources", data);
			// A delegate is written only when it also implements IRdfSerializable; any other
			// delegate is not written.
			if(QueryDelegate != null && QueryDelegate is IRdfSerializable) {
				serializer.AddRelation((RdfUri)"queryDelegate", (IRdfSerializable)QueryDelegate);
			}
			if(_queryRewriter != null) {
				// The rewriter is written under "queryRewriter", the key the serializer
				// constructor reads it back from.
				serializer.AddRelation((RdfUri)"queryRewriter", (IRdfSerializable)_queryRewriter);
			}
			// Each prefix becomes one "prefix name: <uri>" line ending in CRLF, e.g. two prefixes
			// give two lines; the constructor parses this block back.
			StringBuilder sbnss = new StringBuilder();
			foreach(string ns in ParserOptions.Namespaces.Keys) {
				sbnss.AppendFormat("prefix {0}: <{1}>\r\n", ns, ParserOptions.Namespaces[ns]);
			}
			serializer.AddAttribute((RdfUri)"namespaces", sbnss.ToString());
			// The base model's state is written after this class's own entries.
			base.GetData(serializer);
		}

        /// <summary>
        /// Registers the functions.
        /// </summary>
        private void RegisterFunctions() {
            // Each entry maps a name to a ClientFunction wrapping a static method of Functions,
            // two flags, a pattern string and an integer; the same method may be registered under
            // several names with different patterns or arguments.
            RegisterFunction("ds_subquery", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_ds_subquery), false, false, "[bf]*", 0, false));
            // Only "resultset" also receives a cardinality delegate, fn_resultset_cardinality,
            // alongside its call delegate.
            RegisterFunction("resultset", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_resultset), false, false, "[bf]*", 0, false, new GetFunctionCardinalityDelegate(Garratia.Rdf.Functions.fn_resultset_cardinality)));
            // "datasource" is registered with the pattern "b[bf]{4}" rather than the "[bf]..."
            // prefix most other entries share.
            RegisterFunction("datasource", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_Datasource), false, false, "b[bf]{4}", 0, false));
			RegisterFunction("equal", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_Equal), false, true, "b[bf]|[bf]b", 0, false));
            // "sysmin" and "min" share fn_Min, the same flags and pattern, and differ only in the
            // integer argument, 0 here and 1 for "min".
            RegisterFunction("sysmin", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_Min), true, false, "[bf]b*", 0, false));
            // The entries from here to "sum", plus "listof" and "rownumber", are the ones whose
            // first flag is true and whose pattern is "[bf]b*".
            RegisterFunction("min", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_Min), true, false, "[bf]b*", 1, false));
            RegisterFunction("max", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_Max), true, false, "[bf]b*", 1, false));
            RegisterFunction("avg", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_Avg), true, false, "[bf]b*", 1, true));
            RegisterFunction("count", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_Count), true, false, "[bf]b*", 1, true));
            RegisterFunction("sum", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_Sum), true, false, "[bf]b*", 1, true));
			// "fail" is registered with an empty pattern string.
			RegisterFunction("fail", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_Fail), false, true, "", 0, false));
			RegisterFunction("listof", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_ListOf), true, false, "[bf]b*", 1, true));
			RegisterFunction("rownumber", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_RowNumber), true, false, "[bf]b*", 0, true));
			// "equiv" and "eq" both call fn_eq but are registered with different patterns:
			// "[bf]bb" here, "[bf](b[bf]|[bf]b)" for "eq".
			RegisterFunction("equiv", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_eq), false, true, "[bf]bb", 0, false));
			RegisterFunction("eq", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_eq), false, true, "[bf](b[bf]|[bf]b)", 0, false));
			RegisterFunction("ne", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_ne), false, true, "[bf]bb", 0, false));
			RegisterFunction("lt", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_lt), false, true, "[bf]bb", 0, false));
			RegisterFunction("gt", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_gt), false, true, "[bf]bb", 0, false));
			RegisterFunction("lte", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_lte), false, true, "[bf]bb", 0, false));
			RegisterFunction("gte", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_gte), false, true, "[bf]bb", 0, false));
			// The arithmetic entries use the ClientFunction constructor without the final boolean
			// argument, unlike the comparison entries above.
			RegisterFunction("add", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_add), false, true, "[bf]bb", 0));
			RegisterFunction("sub", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_sub), false, true, "[bf]bb", 0));
			RegisterFunction("div", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_div), false, true, "[bf]bb", 0));
			RegisterFunction("mul", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_mul), false, true, "[bf]bb", 0));
			RegisterFunction("not", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_not), false, true, "[bf]b", 0, false));
			RegisterFunction("logical-or", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_logical_or), false, true, "[bf]bb", 0, false));
			RegisterFunction("logical-and", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_logical_and), false, true, "[bf]bb", 0, false));
			RegisterFunction("str", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_str), false, true, "[bf]b", 0));
			RegisterFunction("lang", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_lang), false, true, "[bf]b", 0));
			RegisterFunction("langmatches", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_lang_matches), false, true, "[bf]bb", 0));
			RegisterFunction("datatype", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_datatype), false, true, "[bf]b", 0));
			// "regex" and "substr" accept an optional last argument through the trailing "b?" in
			// their patterns.
			RegisterFunction("regex", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_regex), false, true, "[bf]bbb?", 0));
			RegisterFunction("strlen", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_strlen), false, true, "[bf]b", 0));
			RegisterFunction("lcase", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_lcase), false, true, "[bf]b", 0));
			RegisterFunction("ucase", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_ucase), false, true, "[bf]b", 0));
			RegisterFunction("ltrim", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_ltrim), false, true, "[bf]b", 0));
			RegisterFunction("rtrim", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_rtrim), false, true, "[bf]b", 0));
			RegisterFunction("trim", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_trim), false, true, "[bf]b", 0));
			RegisterFunction("instr", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_instr), false, true, "[bf]bb", 0));
			RegisterFunction("substr", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_substr), false, true, "[bf]bbb?", 0));
			RegisterFunction("concat", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_concat), false, true, "[bf]bb*", 0));
			RegisterFunction("replace", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_replace), false, true, "[bf]bbb", 0));
			RegisterFunction("abs", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_abs), false, true, "[bf]b", 0));
			RegisterFunction("contains", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_contains), false, true, "[bf]bb", 0, false));
			RegisterFunction("startswith", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_startswith), false, true, "[bf]bbb", 0, false));
			RegisterFunction("strmatch", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_strmatch), false, true, "[bf]bbb", 0, false));
			RegisterFunction("stem", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_stem), false, true, "[bf]b", 0, false));
			RegisterFunction("strnormalize", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_strnormalize), false, true, "[bf]b", 0, false));
			RegisterFunction("isbound", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_isbound), false, true, "[bf]b*", 0, false));
			RegisterFunction("isuri", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_isuri), false, true, "[bf]b", 0, false));
			RegisterFunction("isblank", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_isblank), false, true, "[bf]b", 0, false));
			RegisterFunction("isliteral", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_isliteral), false, true, "[bf]b", 0, false));
			// "isiri" is an alias that calls the same fn_isuri method as "isuri".
			RegisterFunction("isiri", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_isuri), false, true, "[bf]b", 0, false));
			RegisterFunction("isuriorblank", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_isuri_or_blank), false, true, "[bf]b", 0, false));
			RegisterFunction("ebv", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_ebv), false, true, "[bf]b", 0));
			RegisterFunction("boolean", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_boolean), false, true, "[bf]b", 0));
			RegisterFunction("double", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_double), false, true, "[bf]b", 0));
			RegisterFunction("float", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_float), false, true, "[bf]b", 0));
			RegisterFunction("decimal", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_decimal), false, true, "[bf]b", 0));
			RegisterFunction("integer", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_integer), false, true, "[bf]b", 0));
			RegisterFunction("datetime", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_datetime), false, true, "[bf]b", 0));
			RegisterFunction("string", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_string), false, true, "[bf]b", 0));
            // The XML Schema datatype IRIs are registered as aliases of the short cast names, so a
            // cast written with the full datatype IRI resolves to the same method, e.g. the
            // dateTime IRI calls fn_datetime like "datetime".
            RegisterFunction("http://www.w3.org/2001/XMLSchema#boolean", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_boolean), false, true, "[bf]b", 0));
            RegisterFunction("http://www.w3.org/2001/XMLSchema#double", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_double), false, true, "[bf]b", 0));
            RegisterFunction("http://www.w3.org/2001/XMLSchema#float", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_float), false, true, "[bf]b", 0));
            RegisterFunction("http://www.w3.org/2001/XMLSchema#decimal", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_decimal), false, true, "[bf]b", 0));
            RegisterFunction("http://www.w3.org/2001/XMLSchema#integer", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_integer), false, true, "[bf]b", 0));
            RegisterFunction("http://www.w3.org/2001/XMLSchema#dateTime", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_datetime), false, true, "[bf]b", 0));
            RegisterFunction("http://www.w3.org/2001/XMLSchema#string", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_string), false, true, "[bf]b", 0));
			RegisterFunction("uri", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_uri), false, true, "[bf]b", 0));
			RegisterFunction("datatypeliteral", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_datatypeliteral), false, true, "[bf]bb?", 0));
			RegisterFunction("langliteral", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_langliteral), false, true, "[bf]bb?", 0));
			// "newid" accepts either of two end-anchored alternative patterns, while "hash" and
			// "genid" accept only the first.
			RegisterFunction("newid", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_NewId), false, true, "([bf]b*$)|(b[bf]*$)", 0));
			RegisterFunction("hash", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_hash), false, true, "([bf]b*$)", 0));
			RegisterFunction("genid", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_genid), false, true, "([bf]b*$)", 0));
			RegisterFunction("dateadd", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_dateadd), false, true, "[bf]bbb", 0));
			RegisterFunction("datediff", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_datediff), false, true, "[bf]bbb", 0));
			// "getdate", "nil", "accnil" and "null" use the single-position pattern "[bf]".
			RegisterFunction("getdate", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_getdate), false, true, "[bf]", 0));
			RegisterFunction("sqrt", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_sqrt), false, true, "[bf]b", 0));
			RegisterFunction("sin", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_sin), false, true, "[bf]b", 0));
			RegisterFunction("cos", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_cos), false, true, "[bf]b", 0));
			RegisterFunction("tan", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_tan), false, true, "[bf]b", 0));
			RegisterFunction("asin", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_asin), false, true, "[bf]b", 0));
			RegisterFunction("acos", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_acos), false, true, "[bf]b", 0));
			RegisterFunction("atan", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_atan), false, true, "[bf]b", 0));
			RegisterFunction("atan2", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_atan2), false, true, "[bf]bb", 0));
			RegisterFunction("exp", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_exp), false, true, "[bf]b", 0));
			RegisterFunction("log", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_log), false, true, "[bf]bb", 0));
			RegisterFunction("pow", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_pow), false, true, "[bf]bb", 0));
			RegisterFunction("floor", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_floor), false, true, "[bf]b", 0));
			RegisterFunction("ceiling", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_ceiling), false, true, "[bf]b", 0));
			RegisterFunction("round", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_round), false, true, "[bf]b", 0));
			// The list functions ("list" to "join") and the accumulator functions ("acc" to
			// "acclist") each call their own Functions method.
			RegisterFunction("list", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_list), false, true, "[bf]bb", 0));
			RegisterFunction("nil", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_list_nil), false, true, "[bf]", 0));
			RegisterFunction("first", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_list_first), false, true, "[bf]b", 0));
			RegisterFunction("rest", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_list_rest), false, true, "[bf]b", 0));
			RegisterFunction("listlength", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_list_length), false, true, "[bf]b", 0));
			RegisterFunction("listmember", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_list_member), false, true, "[bf]bb", 0));
			RegisterFunction("join", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_list_join), false, true, "[bf]bb", 0));
			RegisterFunction("acc", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_accumulator), false, true, "[bf]bb", 0));
			RegisterFunction("accnil", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_acc_nil), false, true, "[bf]", 0));
			RegisterFunction("accfirst", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_acc_first), false, true, "[bf]b", 0));
			RegisterFunction("accrest", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_acc_rest), false, true, "[bf]b", 0));
			RegisterFunction("acclist", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_acc_getlist), false, true, "[bf]b", 0));
			RegisterFunction("statcount", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_statcount), false, true, "[bf]bbbb?", 0));
			RegisterFunction("null", new ClientFunction(new ClientFunctionCall(Garratia.Rdf.Functions.fn_null), false, true, "[bf]", 0));
        }

        /// <summary>
        /// Registers the functions in assembly.
        /// </summary>
        /// <param name="assemblyName">Name of the assembly.</param>
        public void RegisterFunctionsInAssembly(string assemblyName) {
            // The loader is built from the assembly name; each function URI it reports is
            // registered under its string form, obtained through an RdfValue conversion, with the
            // function the loader creates for it.
            ClientFunctionLoader loader = new ClientFunctionLoader(assemblyName);
            foreach(RdfUri uri in loader.FunctionUris) {
                RegisterFunction((string)(RdfValue)uri, loader.CreateFunction(uri));
            }
        }

        /// <summary>
		/// Sets the pool.
		/// </summary>
		/// <param name="pool">The pool.</param>
		public void SetPool(ClientModelPool pool) {
			// Lets a model built without a pool be attached to one later, so that Dispose returns
			// it there.
			m_clientModelPool = pool;
		}

		/// <summary>
		/// Releases resources.
		/// </summary>
		public void Dispose() {
			// Dispose frees nothing itself: with a pool attached it hands the model back through
			// Release, and without one it does nothing.
			if(m_clientModelPool != null) {
				m_clientModelPool.Release(this);
			}
		}

		/// <summary>
		/// Clears the query cache.
		/// </summary>
		public override void ClearQueryCache() {
            // The plan, transformation and SPARQL expression caches owned by this class are
            // cleared first, then the base model's caches.
            this.QueryPlanCache.Clear();
            this.TransformationCache.Clear();
            this.SparqlExpressionCache.Clear();
			base.ClearQueryCache ();
		}

		/// <summary>
		/// Compiles the specified query.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <returns></returns>
		public CompiledClientQuery Compile(AbstractQuery query) {
			// Uses the model-wide CompilerOptions field, the same options Query(AbstractQuery)
			// passes to OnBeforeExecuteQuery.
			return Compile(query, CompilerOptions);
		}


		/// <summary>
		/// Compiles the specified query.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="options"></param>
		/// <returns></returns>
        public CompiledClientQuery Compile(AbstractQuery query, AbstractQueryCompilerOptions options) {
            // Compilation goes through the virtual GetCompiler, so an override can supply a
            // different ClientCompiler; the result is read from its CompiledQuery.
            ClientCompiler compiler = GetCompiler(query, options);
			return compiler.CompiledQuery;
		}

        /// <summary>
        /// Gets the compiler.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="options">The options.</param>
        /// <returns></returns>
        public virtual ClientCompiler GetCompiler(AbstractQuery query, AbstractQueryCompilerOptions options) {
            return new ClientCompiler(this, query, options);
        }

		/// <summary>
		/// Queries the model with the specified query.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <returns>associated results</returns>
		public Table Query<T>(string query) where T : QueryParser, new() {
			// Chains to the parameters overload with null, which then passes a null profile to the
			// full overload.
			return Query<T>(query, null);
		}

        /// <summary>
        /// Parses the specified query.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="query">The query.</param>
        /// <returns></returns>
        public AbstractQuery Parse<T>(string query) where T : QueryParser, new() {
            // A fresh parser of type T gets this model's ParserOptions object, so its namespace
            // prefixes apply; unlike Query<T>, no parameters are bound and nothing is executed.
            T parser = new T();
            parser.Options = this.ParserOptions;
            return parser.Parse(query, this);
        }

		/// <summary>
		/// Queries the model with the specified query and optional list of parameters.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="parameters">The query parameters.</param>
		/// <returns>associated results</returns>
		public Table Query<T>(string query, QueryParameters parameters) where T : QueryParser, new() {
            // Passes a null profile to the full overload.
            return Query<T>(query, parameters, null);
        }

        /// <summary>
		/// Queries the model using the specified query with optional parameters. This function returns
        /// query results along with a set of performance counters.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="parameters">The parameters.</param>
		/// <param name="profile">A <see cref="QueryExecutionProfile"/> reference, which will be updated upon query execution with performance counter information.</param>
		/// <returns>associated results</returns>
        public Table Query<T>(string query, QueryParameters parameters, QueryExecutionProfile profile) where T : QueryParser, new() {
            T parser = new T();
            // Started before parsing, so TotalTime covers auto-parameterization, parsing,
            // compilation and execution.
            ProfileTimer timer = new ProfileTimer();
            LastQueryProfile = profile;
            // Source is recorded before auto-parameterization, so it holds the query text as the
            // caller gave it, not the rewritten text.
            LastQueryProfile.Source = query;
            if(parameters != null) {
                LastQueryProfile.Parameters = parameters.ToString();
            }
            parser.Options = this.ParserOptions;
            // Auto-parameterization runs only when enabled and the caller supplied no parameters;
            // it rewrites the query and returns the extracted parameters, which are then bound
            // below.
            if(ParserOptions.AllowAutoParameterization && parameters == null) {
                query = AutoParameterizer.AutoParameterize(query, out parameters);
            }
            // The parser receives this model as context along with the possibly rewritten text.
            AbstractQuery abstractQuery = parser.Parse(query, this);
			// Binding happens for both caller-supplied and auto-extracted parameters.
			if(parameters != null)
				abstractQuery.BindParameters(parameters);

			// Delegates to the AbstractQuery overload, which runs the pre-execution hooks,
			// compiles and executes.
			Table key = Query(abstractQuery);
     		// Elapsed time is stored as ticks, and RowCount is taken from the returned table.
     		LastQueryProfile.TotalTime = timer.Value.Ticks;
            LastQueryProfile.RowCount = key.RowCount;
			return key;
		}

		/// <summary>
		/// Queries this instance with the associated query. This implementation automatically processes the SPARQL command.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="query">The query.</param>
		/// <returns></returns>
		public Table QueryAll<T>(string query) where T : QueryParser, new() {
			// Passes null parameters, so auto-parameterization may apply later in Query<T>.
			return QueryAll<T>(query, null);
		}

		/// <summary>
		/// Queries the model with the specified query and optional list of parameters.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="query">The query.</param>
		/// <param name="parameters">The parameters.</param>
		/// <returns></returns>
		public Table QueryAll<T>(string query, QueryParameters parameters) where T : QueryParser, new() {
			// Changes go to a clone of the parsed expression rather than the object Parse
			// returned; the modified expression is turned back into text and parsed again by
			// Query<T>.
			SparqlExpression stsp = SparqlExpression.Parse(query, this).Clone();
			UpdateQueryDataSources(stsp);
			return Query<T>(stsp.ToString(), parameters);
		}

		/// <summary>
		/// Updates the query data sources.
		/// </summary>
		/// <param name="stsp">The stsp.</param>
		private void UpdateQueryDataSources(SparqlExpression stsp) {
			// Subexpressions are processed first, recursively, so every nested command also
			// receives the default graphs.
			foreach(SubExpression subExpression in stsp.SubExpressions) {
				UpdateQueryDataSources(subExpression.Expression);
			}
			// Each data source key is appended as a default graph without removing the graphs
			// already named; e.g. data sources "a" and "b" add both to every command.
			foreach(RdfUri key in this.DataSources.Keys) {
				// The RdfUri key is converted to a string through RdfValue before being added.
				string subKey = (string)(RdfValue)key;
				stsp.Command.DefaultGraphs.Add(subKey);
			}
		}

		/// <summary>
		/// Queries the model with the specified query.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <returns>the associated results</returns>
		public Table Query(string query) {
			// Text queries without an explicit parser type use SparqlParser.
			return Query<SparqlParser>(query);
        }

		/// <summary>
		/// Queries the model with the specified query and optional list of parameters.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="parameters">The parameters.</param>
		/// <returns>associated results</returns>
		public Table Query(string query, QueryParameters parameters) {
			// Same default parser as the overload above, with parameters passed through.
			return Query<SparqlParser>(query, parameters);
        }

		/// <summary>
		/// Queries the model with the specified query.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <returns>the query results</returns>
		public Table Query(AbstractQuery query) {
			// Hooks run before compilation, so changes from the delegate, the data sources and the
			// rewriter all reach the compiled plan.
			query = OnBeforeExecuteQuery(query, CompilerOptions);
            CompiledClientQuery cq = Compile(query);
            // The complexity limit comes from the model's CompilerOptions, not from the compiled
            // query's defaults.
            cq.MaxQueryComplexity = CompilerOptions.MaxQueryComplexity;
            // The abort delegate is copied only when one is set, so an unset IsAborted leaves the
            // compiled query's own value untouched.
            if(IsAborted != null) {
                cq.IsAborted = IsAborted;
            }
            cq.Execute();
			Table t = cq.Results;
			// The compiled query is attached to the result table only when ReturnCompiledQuery is
			// on.
			if(CompilerOptions.ReturnCompiledQuery) {
				t.Query = cq;
			}
			return t;
		}

		/// <summary>
		/// Called before the abstract query is executed on this datasource.
		/// </summary>
		/// <param name="query">The query.</param>
        /// <param name="options"></param>
		/// <returns></returns>
        public AbstractQuery OnBeforeExecuteQuery(AbstractQuery query, AbstractQueryCompilerOptions options) {
			// The delegate may return a different query object; all later steps work on whatever
			// it returns, and it runs only when the options allow delegation.
			if(QueryDelegate != null && options.AllowQueryDelegation) {
				query = QueryDelegate.OnBeforeExecute(this, query, options);
			}

			// For each data source the query names, the registered source with the same URI gets
			// its OnBeforeExecute call; names not in the dictionary are skipped.
			foreach (DataSourceDescription dsd in query.DataSources) {
                if(m_datasources.ContainsKey((RdfUri)dsd.Functor.Name)) {
                    m_datasources[(RdfUri)dsd.Functor.Name].OnBeforeExecute(query);
                }
			}

			// The rewriter's return value is not used, so it works on the query in place, after
			// the data source hooks.
			if(_queryRewriter != null) {
				_queryRewriter.RewriteQuery(query);
			}

			return query;
		}

		/// <summary>
		/// Transforms the specified xsparql.
		/// </summary>
		/// <param name="xsparql">The xsparql.</param>
		/// <returns></returns>
        public string Transform(XSparqlTransform xsparql) {
            StringBuilder sb = new StringBuilder();
			// The shared CompilerOptions field is swapped for the transform's SPARQL options only
			// when those are set.
			AbstractQueryCompilerOptions savedCompilerOptions = CompilerOptions;
			if(xsparql.Options.SparqlQueryOptions != null)
				CompilerOptions = xsparql.Options.SparqlQueryOptions;
            try {
                // Output is written into the StringBuilder through a StringWriter and returned as
                // one string.
                xsparql.Execute(this, new System.IO.StringWriter(sb));
            } finally {
                // Restored in finally, so the saved options come back even when Execute throws.
                CompilerOptions = savedCompilerOptions;
            }
            return sb.ToString();
        }

		/// <summary>
		/// Gets the data sources.
		/// </summary>
		/// <value>The data sources.</value>
		public DataSourceDictionary DataSources {
			// Returns the live dictionary; changes made through it affect later queries, QueryAll
			// and serialization.
			get { return m_datasources; }
		}

		/// <summary>
		/// Gets or sets the query parser options.
		/// </summary>
		/// <value>The query parser options.</value>
		public QueryParserOptions ParserOptions {
			get {
				// Created lazily, so assigning null makes the next read create fresh default
				// options.
				if(m_options == null) {
					m_options = new QueryParserOptions();
				}
				return m_options;
			}
			set {
				m_options = value;
			}
		}

		/// <summary>
		/// Gets the graph functor.
		/// </summary>
		/// <param name="uri">The URI.</param>
		/// <returns></returns>
		public override Functor GetGraphFunctor(string uri) {
			// Returns null for any URI that is not a registered data source.
			if(!m_datasources.ContainsKey((RdfUri)uri)) {
				return null;
			}
			// The arity is 3 when the data source has a Context whose Value equals a fixed marker
			// URI, otherwise 4; conditional precedence puts the whole && chain in the condition.
			int graphCount =  true && 
				m_datasources[(RdfUri)uri].Context != null &&
				m_datasources[(RdfUri)uri].Context.Value.CompareTo("http://www.garratia.com/rdfserver#null") == 0 
				? 3 : 4;
			// E.g. arity 3 gives a functor with variables c0, c1 and c2; arity 4 adds c3.
			Functor f = new Functor(uri, graphCount);
			for(int i = 0; i < graphCount; i++) {
				f[i] = new RdfVar("c" + i);
			}
			return f;
		}

		/// <summary>
		/// Gets or sets the IsAborted delegate, which can be set to specify a criteria for terminating query execution and stopping data access.
		/// </summary>
		/// <value>The is aborted.</value>
		public IsAborted IsAborted { get; set; }

        /// <summary>
		/// Gets or sets the URI associated with this model. This URI is what is saved in the serialized object
		/// </summary>
		/// <value>The URI.</value>
		public RdfUri Uri { get; set; }

        /// <summary>
		/// Gets or sets the query rewriter.
		/// </summary>
		/// <value>The query rewriter.</value>
		public RuleRewriter QueryRewriter {
			// Backs the same field the pre-execution hook and serialization use.
			get {
				return _queryRewriter;
			}
			set {
				_queryRewriter = value;
			}
		}

		#region Members of Client Model
		/// <summary>
		/// Keyed by RdfUri; filled by the constructors and read by queries, QueryAll and GetData.
		/// </summary>
		protected DataSourceDictionary m_datasources;
		protected ClientModelPool m_clientModelPool;
		/// <summary>
		/// Public field; when set, OnBeforeExecuteQuery may replace queries through it, and GetData
		/// serializes it only if it is IRdfSerializable.
		/// </summary>
		public IQueryDelegate QueryDelegate;
		private RuleRewriter _queryRewriter;
		private QueryParserOptions m_options;
        /// <summary>
        /// Used by Query&lt;T&gt; only when auto-parameterization is enabled and no parameters were
        /// given.
        /// </summary>
        public AutoParameterizer AutoParameterizer = new AutoParameterizer();
        /// <summary>
        /// These three caches are the ones ClearQueryCache empties before delegating to the base.
        /// </summary>
        public QueryPlanCache QueryPlanCache = new QueryPlanCache();
        public TransformationCache TransformationCache = new TransformationCache();
        public SparqlExpressionCache SparqlExpressionCache = new SparqlExpressionCache();
        public TimeSpan QueryTimeout = new TimeSpan(0, 0, 30);
        /// <summary>
        /// Read by Compile and Query(AbstractQuery), and temporarily replaced while Transform runs.
        /// </summary>
        public AbstractQueryCompilerOptions CompilerOptions = new AbstractQueryCompilerOptions();
		#endregion
	}
}
