/*
 * Compiles a text template with embedded {?var} values and {for ... return ...} blocks into one
 * SPARQL query plus a tree of blocks, then runs the query and writes the template, filling each
 * block from the results. Parsing splits off leading prefix and rulebase clauses as the query
 * header, reads the rest into text, variable and for blocks, and turns each for clause into a
 * select registered under the block's generated name as a subexpression of a placeholder query.
 * Prepare must run before Prepare2: the first works out which outer variables each nested for
 * needs and adds them to its selection, the second links such a for to its parent's rowset and
 * registers it. At run time each for looks up its result table by name, finds the rows matching
 * the parent scope's bindings and runs its body once per row in a child scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garratia.Rdf;
using System.IO;
using Wintellect.PowerCollections;

namespace Garratia.Sparql.XSparql
{
	public class XSparqlParser
	{
		XSparqlParseOptions _options;

		/// <summary>
		/// Prefix declarations read from the head of the text, keyed by name without its last
		/// character; every for-subquery gets a copy in its namespaces.
		/// </summary>
		Dictionary<string, string> _prefixes = new Dictionary<string, string>();

		public XSparqlParser(XSparqlParseOptions options)
		{
			_options = options;
		}

		public static XSparqlTransform Parse(ClientModel model, String text)
		{
			return Parse(model, text, new XSparqlParseOptions());
		}

		/// <summary>
		/// Transforms are cached per model by the exact text, so equal text returns the same shared
		/// instance, whose Options are replaced by this call's options.
		/// </summary>
		public static XSparqlTransform Parse(ClientModel model, String text, XSparqlParseOptions options)
		{
			XSparqlTransform xsparql = null;
			if (model.TransformationCache.ContainsKey(text))
				xsparql = model.TransformationCache.Get(text);
			else
			{
				xsparql = new XSparqlParser(options).parse(text);
				model.TransformationCache[text] = xsparql;
			}
			xsparql.Options = options;
			return xsparql;
		}

		int _pos;
		string _text;

		/// <summary>
		/// Prefix and rulebase clauses must come first; the text they span plus a line break
		/// becomes the query header, and the placeholder "select 1" query collects every for block
		/// as a subexpression before being appended after it.
		/// </summary>
		XSparqlTransform parse(string text)
		{
			_pos = 0;
			_text = text;

			ReadPrefixes();
			while (ReadRulebase() != null)
				;

			string sparql = _text.Substring(0, _pos) + "\r\n";

			XSparqlBlock sequence = ReadSequence();

			SparqlExpression exp = SparqlExpression.Parse("select 1");
			if (sequence != null)
			{
				// Prepare runs over the whole tree before Prepare2, since Prepare2 relies on the
				// columns and the parent flag that Prepare sets.
				sequence.Prepare(new Set<string>(), new Set<string>());
				sequence.Prepare2(null, exp);
			}
			return new XSparqlTransform(sequence, sparql + exp.ToString());
		}

		/// <summary>
		/// Reads leading declarations of the form keyword, prefix token, URI token; the last
		/// character of the prefix token is dropped, so "ex:" is stored as "ex". _pos moves only
		/// after a whole declaration, so the first other token is left for ReadRulebase.
		/// </summary>
		void ReadPrefixes()
		{
			SparqlTokenizer tokenizer = new SparqlTokenizer(_text, 0);
			Token t;
			while ((t = tokenizer.GetToken()) != null && t.Type == TokenType.Name && String.Compare(t.Value, "prefix", StringComparison.OrdinalIgnoreCase) == 0)
			{
				Token prefix = tokenizer.GetToken();
				if (prefix == null)
					Error("Invalid prefix declaration");

				Token uri = tokenizer.GetToken();
				if (uri == null )
					Error("Invalid prefix declaration");

				_prefixes[prefix.Value.Substring(0, prefix.Value.Length - 1)] = uri.Value;
				_pos = tokenizer.Position;
			}
		}

		/// <summary>
		/// Consumes one rulebase, with or set clause at _pos and returns its raw text, or returns
		/// null without moving. After set, two more tokens are skipped; tokens are then read until
		/// the parenthesis depth is back to zero, so "rulebase (a (b))" stops at the last ")",
		/// while a clause whose next token is not "(" ends after that single token.
		/// </summary>
		string ReadRulebase()
		{
			SparqlTokenizer tokenizer = new SparqlTokenizer(_text, _pos);
			Token t = tokenizer.GetToken();
			if (t == null || t.Type != TokenType.Name || (
				String.Compare(t.Value, "rulebase", StringComparison.OrdinalIgnoreCase) != 0 &&
				String.Compare(t.Value, "with", StringComparison.OrdinalIgnoreCase) != 0 &&
				String.Compare(t.Value, "set", StringComparison.OrdinalIgnoreCase) != 0
				))
				return null;

			int parens = 0;

			if (string.Compare(t.Value.ToLower(), "set") == 0)
			{
				tokenizer.GetToken();
				tokenizer.GetToken();
			}

			while ((t = tokenizer.GetToken()) != null)
			{
				if (t.Value == ")")
					parens--;
				else if (t.Value == "(")
					parens++;
				if (parens == 0)
					break;
			}

			string text = _text.Substring(_pos, tokenizer.Position - _pos);

			_pos = tokenizer.Position;

			return text;
		}

		void Error(String message)
		{
			throw new Exception(message);
		}

		/// <summary>
		/// Tries an expression first, then a text block, and stops when neither reads anything; the
		/// returned sequence is never null but may have no children.
		/// </summary>
		XSparqlSequence ReadSequence()
		{
			XSparqlSequence sequence = new XSparqlSequence();
			XSparqlBlock block;
			do
			{
				if ((block = ReadExpression()) != null)
					sequence.Children.Add(block);
				else if ((block = ReadTextBlock()) != null)
					sequence.Children.Add(block);
			}
			while (block != null);

			return sequence;
		}

		string unescape(string s)
		{
			return s.Replace("{{", "{").Replace("}}", "}");
		}

		/// <summary>
		/// Reads literal text from _pos up to the next single brace, skipping doubled ones, or to
		/// the end. For "a {{b}} {?x}" it skips the pairs at 2 and 5, stops at the "{" at 8,
		/// returns "a {b} " and leaves _pos at 8.
		/// </summary>
		XSparqlText ReadTextBlock()
		{
			XSparqlText block = null;
			int newPos = _pos;
			int n2;
			while (true)
			{
				if ((n2 = _text.IndexOfAny(new[] { '{', '}' }, newPos)) == -1)
				{
					if (_text.Length > _pos)
					{
						block = new XSparqlText(unescape(_text.Substring(_pos)));
						_pos = _text.Length;
					}
					break;
				}

				// A brace right at _pos yields null: a single "{" there is one ReadExpression
				// could not read, and a "}" closes the enclosing for block, ending its body
				// sequence.
				if (n2 <= _pos && (_text[n2] == '}' || n2 >= _text.Length - 1 || _text[n2 + 1] != _text[n2]))
					break;

				// A single brace after _pos ends the text just before it, leaving the brace for
				// the next read.
				if (n2 >= _text.Length - 1 || _text[n2 + 1] != _text[n2])
				{
					block = new XSparqlText(unescape(_text.Substring(_pos, n2 - _pos)));
					_pos = n2;
					break;
				}

				newPos = n2 + 2;
			}
			return block;
		}

		/// <summary>
		/// Reads "{?var}" or "{keyword ...}" at _pos; when the parts do not match, including no
		/// closing "}", _pos is restored and null returned so the text can be read as a text block.
		/// </summary>
		XSparqlExpression ReadExpression()
		{
			XSparqlExpression sparqlExpression = null;
			int pos = _pos;
			SparqlTokenizer tokenizer = new SparqlTokenizer(_text, _pos);
			Token token = tokenizer.GetToken();
			if (token != null && token.Type == TokenType.Symbol && token.Value == "{")
			{
				_pos = tokenizer.Position;

				token = tokenizer.GetToken();
				if (token != null)
				{
					if (token.Type == TokenType.Variable)
					{
						_pos = tokenizer.Position;
						sparqlExpression = new XSparqlSimpleExpression(token.Value);
					}
					else if (token.Type == TokenType.Name)
					{
						// ReadForExpression starts right after the "{", so the keyword itself is
						// part of the text it collects.
						if (string.Compare(token.Value, "for",
								StringComparison.OrdinalIgnoreCase) == 0 ||
							string.Compare(token.Value, "rulebase",
								StringComparison.OrdinalIgnoreCase) == 0 ||
							string.Compare(token.Value, "with",
								StringComparison.OrdinalIgnoreCase) == 0 ||
							string.Compare(token.Value, "prefix",
								StringComparison.OrdinalIgnoreCase) == 0 ||
							string.Compare(token.Value, "base",
								StringComparison.OrdinalIgnoreCase) == 0 ||
							String.Compare(token.Value, "set", StringComparison.OrdinalIgnoreCase) == 0
							)
							sparqlExpression = ReadForExpression();
					}
					if (sparqlExpression != null)
					{
						// A fresh tokenizer is needed because the nested read moved _pos past this
						// tokenizer's position.
						tokenizer = new SparqlTokenizer(_text, _pos);
						token = tokenizer.GetToken();
						if (token != null && token.Type == TokenType.Symbol &&
							token.Value == "}")
						{
							_pos = tokenizer.Position;
							return sparqlExpression;
						}
					}
				}
			}
			_pos = pos;
			return null;
		}

		/// <summary>
		/// Collects the text up to "return", replacing each "for" with " select ", so "for ?s where
		/// {?s ?p ?o} return" yields " select " then " ?s where {?s ?p ?o} "; prev trails one token
		/// behind, leaving "return" out. The body after "return" is read as a sequence ending at
		/// the block's closing brace.
		/// </summary>
		XSparqlForExpression ReadForExpression()
		{
			SparqlTokenizer tokenizer = new SparqlTokenizer(_text, _pos);

			StringBuilder sb = new StringBuilder();
			Token token;
			int start = _pos;
			int prev = tokenizer.Position;
			while ((token = tokenizer.GetToken()) != null)
			{
				if (token.Type == TokenType.Name && string.Compare(token.Value, "for", StringComparison.OrdinalIgnoreCase) == 0)
				{
					sb.Append(_text.Substring(start, prev - start));
					sb.Append(" select ");
					start = tokenizer.Position;
				}
				if (token.Type == TokenType.Name && string.Compare(token.Value, "return", StringComparison.OrdinalIgnoreCase) == 0)
					break;
				prev = tokenizer.Position;
			}
			sb.Append(_text.Substring(start, prev - start));

			SparqlExpression exp = SparqlExpression.Parse(sb.ToString());
			foreach (string key in _prefixes.Keys)
				exp.Namespaces[key] = _prefixes[key];
			XSparqlForExpression expression = new XSparqlForExpression(exp);

			_pos = tokenizer.Position;
			XSparqlSequence results = ReadSequence();

			if (results == null)
				throw new Exception();
			expression.Results = results;

			return expression;
		}
	}

	/// <summary>
	/// One level of bindings during execution: a result row and a map from variable name to column
	/// index, chained to the enclosing scope. The root scope has no row or map and holds the
	/// compiled query whose result sets the for blocks read.
	/// </summary>
	class XSparqlScope
	{
		TableRow _row;
		Dictionary<string, int> _colNames;
		XSparqlScope _parent;
		CompiledClientQuery _ccq;

		internal XSparqlScope(CompiledClientQuery ccq, TableRow row, Dictionary<string, int> cols)
		{
			_colNames = cols;
			_row = row;
			_ccq = ccq;
		}

		internal XSparqlScope(XSparqlScope parent, TableRow row, Dictionary<string, int> cols)
		{
			_parent = parent;
			_colNames = cols;
			_row = row;
			_ccq = parent._ccq;
		}

		/// <summary>
		/// Builds a search key with the table's column count, filling only columns whose names this
		/// scope's own row binds; parent scopes are not consulted and other columns stay as the new
		/// row leaves them.
		/// </summary>
		internal TableRow GetKey(Table table)
		{
			TableRow key = new TableRow(table.ColumnCount);
			if (_row != null)
				for (int i = 0; i < key.Count; i++)
				{
					if (_colNames.ContainsKey(table.GetColumnName(i)))
						key[i] = _row[_colNames[table.GetColumnName(i)]];
				}
			return key;
		}

		/// <summary>
		/// Result sets are keyed by a for block's generated name as an RdfUri; null when that name
		/// has none.
		/// </summary>
		internal Table GetResults(string name)
		{
			if (_ccq.Resultsets.ContainsKey((RdfUri)name))
				return _ccq.Resultsets[(RdfUri)name];
			return null;
		}

		/// <summary>
		/// Looks in this scope, then each parent in turn, and falls back to an RdfNull when no
		/// scope binds the name.
		/// </summary>
		internal RdfValue GetValue(string varName)
		{
			if (_colNames != null && _colNames.ContainsKey(varName))
				return _row[_colNames[varName]];
			if (_parent != null)
				return _parent.GetValue(varName);
			return new RdfNull();
		}
	}

	/// <summary>
	/// Base template node whose methods do nothing; Clone returns null here, so a subclass without
	/// its own Clone clones to null.
	/// </summary>
	public class XSparqlBlock
	{
		internal virtual void Execute(XSparqlScope scope, TextWriter writer)
		{
		}
		internal virtual void Prepare(Set<string> varsAvailable, Set<string> varsNeeded)
		{
		}
		internal virtual XSparqlBlock Clone()
		{ return null; }

		internal virtual void Prepare2(XSparqlForExpression parentExpression, SparqlExpression spex)
		{
		}
	}

	public class XSparqlSequence : XSparqlBlock
	{
		public List<XSparqlBlock> Children = new List<XSparqlBlock>();

		internal override void Execute(XSparqlScope scope, TextWriter writer)
		{
			for (int ii = 0; ii < Children.Count; ii++)
				Children[ii].Execute(scope, writer);
		}

		/// <summary>
		/// Each child gets its own copy of the available variables, so one sibling's additions are
		/// not seen by the next, while varsNeeded is shared so any child's needs reach the
		/// enclosing for.
		/// </summary>
		internal override void Prepare(Set<string> varsAvailable, Set<string> varsNeeded)
		{
			for (int ii = 0; ii < Children.Count; ii++)
				Children[ii].Prepare(varsAvailable.Clone(), varsNeeded);
		}
		internal override void Prepare2(XSparqlForExpression parentExpression, SparqlExpression spex)
		{
			for (int ii = 0; ii < Children.Count; ii++)
				Children[ii].Prepare2(parentExpression, spex);
		}

		internal override XSparqlBlock Clone()
		{
			XSparqlSequence block = new XSparqlSequence();
			for (int ii = 0; ii < Children.Count; ii++)
				block.Children.Add(Children[ii].Clone());
			return block;
		}
	}

	public class XSparqlExpression : XSparqlBlock
	{
	}

	public class XSparqlForExpression : XSparqlExpression
	{
		/// <summary>
		/// Maps each variable this block's rows bind to its column index in the subquery's
		/// selection.
		/// </summary>
		Dictionary<string, int> _colNames = new Dictionary<string, int>();
		SparqlExpression _exp;
		public XSparqlSequence Results;

		public string Name;

		/// <summary>
		/// Set by Prepare when an outer variable was appended to the selection; Prepare2 then adds
		/// the parent's rowset to the condition.
		/// </summary>
		bool _needParentExpression;
		bool _updateTsOrder;

		int _limit;
		int _offset;

		/// <summary>
		/// Lets UpdateTimestampOrder run once per result table instead of on every execution.
		/// </summary>
		int _lastResultHashCode;

		/// <summary>
		/// Limit and offset are taken out of the subquery, which then runs unbounded (limit -1,
		/// offset 0), and are applied per parent row in Execute. Name, built from the hash code,
		/// keys both the subexpression and its result set.
		/// </summary>
		public XSparqlForExpression(SparqlExpression expression)
		{
			_exp = expression;
			_limit = _exp.Command.Limit;
			_offset = _exp.Command.Offset;

			_exp.Command.Limit = -1;
			_exp.Command.Offset = 0;

			Name = String.Format("sub{0}", GetHashCode());
		}

		internal override XSparqlBlock Clone()
		{
			// The cloned command already has limit -1 and offset 0, so the stored limit and offset
			// are copied across; the copied Name makes the clone read the same result set.
			XSparqlForExpression f = new XSparqlForExpression(_exp.Clone());
			f._colNames = new Dictionary<string, int>();
			foreach (string key in _colNames.Keys)
			{
				f._colNames[key] = _colNames[key];
			}
			
			f._limit = _limit;
			f._offset = _offset;
			f._needParentExpression = _needParentExpression;

			f.Results = (XSparqlSequence)Results.Clone();
			f.Name = Name;
			return f;
		}

		internal override void Execute(XSparqlScope scope, TextWriter writer)
		{
			Table results = scope.GetResults(Name);
			int limit = Int32.MaxValue;
			int offset = 0;
			if (_limit > 0)
				limit = _limit;
			if (_offset > 0)
				offset = _offset;
			int count = 0;

			// Only rows agreeing with the enclosing scope's bindings in shared columns are found,
			// which nests rows under their parent row.
			IEnumerable<TableRow> foundRows = results.Find(scope.GetKey(results));

			// With an ORDER BY, rows are sorted by timestamp, after the table's timestamp order is
			// refreshed when first seen or when its hash code changes.
			if (_exp.Command.OrderExpressions.Count > 0 && results is ResultTable)
			{
				ResultTable res = (ResultTable)results;
				if (_updateTsOrder == false || res.GetHashCode() != _lastResultHashCode)
				{
					res.UpdateTimestampOrder();
					_lastResultHashCode = res.GetHashCode();
					_updateTsOrder = true;
				}
				List<TableRow> rows = new List<TableRow>(foundRows);
				rows.Sort(delegate(TableRow a, TableRow b) { return a.Timestamp - b.Timestamp; });
				foundRows = rows;
			}
			// Offset then limit are applied by counting: with offset 1 and limit 2, row 1 is
			// skipped, rows 2 and 3 run the body, and row 4 stops the loop since 4 - 1 > 2.
			foreach (TableRow row in foundRows)
			{
				count++;
				if (count > offset)
				{
					if (count - offset > limit)
						break;

					Results.Execute(new XSparqlScope(scope, row, _colNames), writer);
				}
			}
		}

		/// <summary>
		/// Decides which variables this block's rows carry. Its own selected variables are added to
		/// what the body may use; after the body is prepared, any variable an outer block binds
		/// that this condition or a nested block needs is appended to the selection with a column.
		/// An inner for whose condition uses ?a from the outer for thus gets ?a as an extra column.
		/// </summary>
		internal override void Prepare(Set<string> varsAvailable, Set<string> varsNeeded)
		{
			ExpressionParameterizer env = new ExpressionParameterizer(new Set<string>());
			_exp.Command.Condition = env.Walk(_exp.Command.Condition);

			Set<string> myAvail = new Set<string>();

			Set<string> updatedVarsNeeded = varsAvailable.Clone();

			for (int ii = 0; ii < _exp.Command.Variables.Count; ii++)
			{
				if (_exp.Command.Variables[ii] is TermExpression)
				{
					Token t = ((TermExpression)_exp.Command.Variables[ii]).Token;
					if (t.Type == TokenType.Variable)
					{
						updatedVarsNeeded.Add(t.Value);
						myAvail.Add(t.Value);
						_colNames[t.Value] = ii;
					}
				}
			}
			// The body is prepared first so its needs are already in varsNeeded when the loops
			// below scan it.
			Results.Prepare(updatedVarsNeeded, varsNeeded);

			foreach (string name in env.Vars)
				if (varsAvailable.Contains(name))
					varsNeeded.Add(name);

			foreach (string name in varsNeeded)
				if (varsAvailable.Contains(name) && myAvail.Contains(name) == false)
				{
					_colNames[name] = _exp.Command.Variables.Count;
					_exp.Command.Variables.Add(new TermExpression(new Token(name, TokenType.Variable)));
					_needParentExpression = true;
				}
		}

		/// <summary>
		/// When outer variables were appended, the condition becomes an And of the original
		/// condition and the parent's rowset expression; throws if no enclosing for exists. The
		/// subquery is then registered under Name and the body is visited with this block as
		/// parent.
		/// </summary>
		internal override void Prepare2(XSparqlForExpression parentExpression, SparqlExpression spex)
		{
			if (_needParentExpression)
			{
				if (parentExpression == null)
					throw new Exception("Invalid query structure");
				Expression cond = _exp.Command.Condition;
				_exp.Command.Condition = new AndExpression();
				_exp.Command.Condition.AddArg(cond);
				_exp.Command.Condition.AddArg(parentExpression.GetExpression());
			}
			spex.SubExpressions.Add(new SubExpression { Uri = (RdfUri)Name, Expression = _exp });
			Results.Prepare2(this, spex);
		}

		/// <summary>
		/// Builds a rowset reference to this block: a function call named Name whose arguments are
		/// all selected variable terms, including those Prepare appended.
		/// </summary>
		internal Expression GetExpression()
		{
			RowsetExpression expcrse = new RowsetExpression();
			FunctionExpression fe = new FunctionExpression(Name);
			for (int ii = 0; ii < _exp.Command.Variables.Count; ii++)
				if (_exp.Command.Variables[ii] is TermExpression)
				{
					Token t = ((TermExpression)_exp.Command.Variables[ii]).Token;
					if (t.Type == TokenType.Variable)
					{
						fe.AddArg(new TermExpression(t));
					}
				}
			expcrse.AddArg(fe);
			return expcrse;
		}
	}

	public class XSparqlSimpleExpression : XSparqlExpression
	{
		string _varName;

		public XSparqlSimpleExpression(string varName)
		{
			_varName = varName;
		}

		internal override XSparqlBlock Clone()
		{
			return new XSparqlSimpleExpression(_varName);
		}

		internal override void Execute(XSparqlScope scope, TextWriter writer)
		{
			// Escapes for XML and HTML, replacing "&" first so entities added afterwards are not
			// escaped again; "a<b" is written as "a&lt;b".
			string value = scope.GetValue(_varName).Value;
			value = value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&#39;");
			writer.Write(value);
		}
	}

	public class XSparqlTransform
	{
		XSparqlBlock _inner;
		SparqlExpression _spex;
		string _sparql;

		public XSparqlParseOptions Options { get; set; }

		public XSparqlTransform(XSparqlBlock inner, string sparql)
		{
			_inner = inner;
			_sparql = sparql;
		}

		/// <summary>
		/// Options must be set, as Parse does. The root scope is built from results.Query, whose
		/// Resultsets the for blocks read by name; the compiler flag stays set on the model
		/// afterwards.
		/// </summary>
		public void Execute(ClientModel model, TextWriter writer)
		{
			model.CompilerOptions.ReturnCompiledQuery = true;
			Table results;
			if (Options.QueryAllDataSources)
				results = model.QueryAll<SparqlParser>(_sparql, Options.QueryParameters);
			else
				results = model.Query(_sparql, Options.QueryParameters);

			_inner.Execute(new XSparqlScope(results.Query, null, null), writer);
		}

		/// <summary>
		/// Copies the block tree and query text but not Options, which must be set before Execute.
		/// </summary>
		public XSparqlTransform Clone()
		{
			return new XSparqlTransform(_inner.Clone(), _sparql);
		}
	}

	/// <summary>
	/// Walks an expression, recording each variable term's name in Vars and each parameter term's
	/// name in Parameters, and otherwise leaves the walk unchanged.
	/// </summary>
	public class ExpressionParameterizer : ExpressionWalker
	{
		public Set<string> Parameters = new Set<string>();
		public Set<string> Vars = new Set<string>();

		Set<string> _varNames;

		public ExpressionParameterizer(Set<string> varNames)
		{
			_varNames = varNames;
		}

		public override Expression WalkTermExpression(Expression expression)
		{
			TermExpression exp = (TermExpression)expression;
			if (exp != null && exp.Token.Type == TokenType.Variable)
				Vars.Add(exp.Token.Value);
			if (exp != null && exp.Token.Type == TokenType.Parameter)
				Parameters.Add(exp.Token.Value);

			return base.WalkTermExpression(expression);
		}
	}
}
