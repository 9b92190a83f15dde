/*
 * Builds the SPARQL query tree: each node keeps its children in m_Args, and every subclass
 * overrides AddArg to accept only the child kinds and counts it allows, throwing ArgumentException
 * otherwise. Simplify rewrites the tree bottom-up, replacing each node's child list and dropping
 * children that simplify to null. Empty pattern nodes return null, and single-branch And or Union
 * nodes collapse into their child. Clone makes a deep copy through CloneArgs, which re-adds cloned
 * children via AddArg so copies obey the same rules. Parse runs the parser, simplifies the result
 * and wraps a lone triple in an AndExpression.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garratia.Rdf;

namespace Garratia.Sparql
{
	#region Common
	/// <summary>
	/// The base class accepts any child in AddArg, so it also serves as a plain ordered list of
	/// expressions.
	/// </summary>
	public class Expression : IEnumerable<Expression>
	{
		protected List<Expression> m_Args = new List<Expression>();

		public Expression()
		{
		}

		internal Expression(int offset)
		{
			SourceOffset = offset;
		}

		/// <summary>
		/// The setter writes straight into the list and so bypasses the type and count checks that
		/// AddArg overrides apply.
		/// </summary>
		public Expression this[int index]
		{
			get { return m_Args[index]; }
			set { m_Args[index] = value; }
		}

		/// <summary>
		/// Returns this so additions can chain, e.g. new AndExpression().AddArg(a).AddArg(b).
		/// </summary>
		public virtual Expression AddArg(Expression expression)
		{
			m_Args.Add(expression);
			return this;
		}

		public int SourceOffset { get; set; }

		#region IEnumerable<Expression> Members

		public IEnumerator<Expression> GetEnumerator()
		{
			return m_Args.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((IEnumerable) m_Args).GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Each element goes through the virtual AddArg, so subclass limits apply per element. An
		/// element that is rejected throws after the earlier ones have already been added.
		/// </summary>
		public virtual Expression AddArgs(params Expression[] expressions)
		{
			for (var i = 0; i < expressions.Length; i++)
			{
				AddArg(expressions[i]);
			}
			return this;
		}

		public void Clear()
		{
			m_Args.Clear();
		}

		public int Count
		{
			get { return m_Args.Count; }
		}

		/// <summary>
		/// Mutates this node by replacing its child list and returns it. Subclasses may instead
		/// return a child or null, so callers must always use the return value.
		/// </summary>
		public virtual Expression Simplify()
		{
			var args = new List<Expression>();
			for (var i = 0; i < m_Args.Count; i++)
			{
				var expression = m_Args[i].Simplify();
				if (expression != null)
				{
					args.Add(expression);
				}
			}
			m_Args = args;
			return this;
		}

		/// <summary>
		/// Produces a plain Expression; subclasses override this so the copy keeps their type and
		/// extra fields.
		/// </summary>
		public virtual object Clone()
		{
			return new Expression().CloneArgs(this);
		}

		/// <summary>
		/// Appends deep copies of the source's children onto this node, so it is meant to be called
		/// on a freshly constructed node.
		/// </summary>
		protected virtual Expression CloneArgs(Expression expression)
		{
			for (var i = 0; i < expression.Count; i++)
			{
				AddArg((Expression)expression[i].Clone());
			}
			return this;
		}

		public static Expression Parse(string expressionText)
		{
			return Parse(expressionText, ParseMode.Extended);
		}

		public static T Parse<T>(string expressionText) where T : Expression
		{
			return (T)Parse(expressionText, ParseMode.Extended);
		}

		public static T Parse<T>(string expressionText, ParseMode parseMode) where T : Expression
		{
			return (T)Parse(expressionText, parseMode);
		}

		/// <summary>
		/// Returns null when the parser yields nothing.
		/// </summary>
		public static Expression Parse(string expressionText, ParseMode parseMode)
		{
			var expression = new SparqlExpressionParser(parseMode).ParseExpression(expressionText);
			if (expression != null)
			{
				var simplifiedExpression = expression.Simplify();
				// A lone triple is put inside a group because AndExpression.Simplify keeps a
				// single triple child wrapped, so callers get a group rather than a bare triple.
				if (simplifiedExpression is TripleExpression)
				{
					var conjunction = new AndExpression();
					conjunction.AddArg(simplifiedExpression);
					return conjunction;
				}
				else
				{
					return simplifiedExpression;
				}
			}
			return null;
		}
	}
	#endregion

	#region GraphPatternExpression
	/// <summary>
	/// Common base that group-like nodes (And, Union, Optional, Case) require of their children.
	/// </summary>
	public class GraphPatternExpression : Expression
	{
		public GraphPatternExpression(): base()
		{
		}

		public GraphPatternExpression(int offset) : base(offset)
		{
		}
	}
	#endregion

	#region AliasExpression
	/// <summary>
	/// Binds one term or function child to the name in Alias, printed as "child AS alias".
	/// </summary>
	public class AliasExpression : Expression
	{
		public TermExpression Alias;

		public AliasExpression(TermExpression alias)
		{
			Alias = alias;
		}

		public AliasExpression(TermExpression alias, int offset) : base(offset)
		{
			Alias = alias;
		}

		/// <summary>
		/// The alias is always deep-cloned; with includeArgs false the copy has no child.
		/// </summary>
		public AliasExpression(AliasExpression aliasExpression, bool includeArgs)
		{
			Alias = (TermExpression) aliasExpression.Alias.Clone();
			if (includeArgs)
			{
				CloneArgs(aliasExpression);
			}
		}

		public override object Clone()
		{
			return new AliasExpression(this, true);
		}

		/// <summary>
		/// An alias with no child drops out of the simplified tree.
		/// </summary>
		public override Expression Simplify()
		{
			if (m_Args.Count == 0)
			{
				return null;
			}
			return base.Simplify();
		}

		public override Expression AddArg(Expression expression)
		{
			// Accepts exactly one child, and only a term or a function.
			if (!(expression is TermExpression || expression is FunctionExpression) || Count != 0)
			{
				throw new ArgumentException("expression");
			}
			return base.AddArg(expression);
		}

		/// <summary>
		/// Requires the single child to be present.
		/// </summary>
		public override string ToString()
		{
			return m_Args[0].ToString() + " AS " + Alias.ToString();
		}
	}
	#endregion

	#region AndExpression
	/// <summary>
	/// A group of graph patterns, printed inside braces and separated by spaces.
	/// </summary>
	public class AndExpression : GraphPatternExpression
	{
		public AndExpression(): base()
		{
		}

		public AndExpression(int offset) : base(offset)
		{
		}

		public override Expression AddArg(Expression expression)
		{
			if (!(expression is GraphPatternExpression))
			{
				throw new ArgumentException("expression");
			}
			return base.AddArg(expression);
		}

		/// <summary>
		/// The count is checked before the children are simplified. A single non-triple child
		/// replaces the group, e.g. a group holding only an OPTIONAL becomes that OPTIONAL. A
		/// single triple stays wrapped. A group whose two children simplify to one is kept with
		/// that one child.
		/// </summary>
		public override Expression Simplify()
		{
			if (m_Args.Count == 1 && !(m_Args[0] is TripleExpression))
			{
				return m_Args[0].Simplify();
			}
			else if (m_Args.Count == 0)
			{
				return null;
			}
			return base.Simplify();
		}

		public override string ToString()
		{
			return "{" + string.Join(" ", Util.ConvertAll<Expression, string>(m_Args.ToArray(), delegate(Expression a) { return a.ToString(); })) + "}";
		}

		public override object Clone()
		{
			return new AndExpression().CloneArgs(this);
		}
	}
	#endregion

	#region UnionExpression
	/// <summary>
	/// Alternatives between graph patterns, printed as "{a UNION b}" with the children's own text.
	/// </summary>
	public class UnionExpression : GraphPatternExpression
	{
		public UnionExpression(): base()
		{
		}

		public UnionExpression(int offset) : base(offset)
		{
		}

		public override Expression AddArg(Expression expression)
		{
			if (!(expression is GraphPatternExpression))
			{
				throw new ArgumentException("expression");
			}
			return base.AddArg(expression);
		}

		/// <summary>
		/// Unlike AndExpression, a single branch collapses even when it is a triple.
		/// </summary>
		public override Expression Simplify()
		{
			if (m_Args.Count == 1)
			{
				return m_Args[0].Simplify();
			}
			else if (m_Args.Count == 0)
			{
				return null;
			}
			return base.Simplify();
		}

		public override string ToString()
		{
			return "{" + string.Join(" UNION ", Util.ConvertAll<Expression, string>(m_Args.ToArray(), delegate(Expression a) { return a.ToString(); })) + "}";
		}

		public override object Clone()
		{
			return new UnionExpression().CloneArgs(this);
		}
	}
	#endregion

	#region TripleExpression
	/// <summary>
	/// An RDF triple pattern with subject, predicate and object children, each a term or a
	/// function.
	/// </summary>
	public class TripleExpression : GraphPatternExpression
	{
		public TripleExpression(): base()
		{
		}

		public TripleExpression(int offset) : base(offset)
		{
		}

		public override Expression AddArg(Expression expression)
		{
			// Count > 2 rejects a fourth argument. With no Simplify override, the base version
			// keeps the triple as it is.
			if (!(expression is TermExpression || expression is FunctionExpression) || Count > 2)
			{
				throw new ArgumentException("expression");
			}
			return base.AddArg(expression);
		}

		public override string ToString()
		{
			// Assumes all three children are present.
			return m_Args[0].ToString() + " " + m_Args[1].ToString() + " " + m_Args[2].ToString() + ".";
		}

		public override object Clone()
		{
			return new TripleExpression().CloneArgs(this);
		}
	}
	#endregion

	#region OptionalExpression
	/// <summary>
	/// Wraps exactly one graph pattern; an empty one simplifies to null.
	/// </summary>
	public class OptionalExpression : GraphPatternExpression
	{
		public OptionalExpression(): base()
		{
		}

		public OptionalExpression(int offset) : base(offset)
		{
		}

		public override Expression AddArg(Expression expression)
		{
			if (!(expression is GraphPatternExpression) || Count != 0)
			{
				throw new ArgumentException("expression");
			}
			return base.AddArg(expression);
		}

		public override Expression Simplify()
		{
			if (m_Args.Count == 0)
			{
				return null;
			}
			return base.Simplify();
		}

		public override string ToString()
		{
			return "OPTIONAL " + m_Args[0].ToString();
		}

		public override object Clone()
		{
			return new OptionalExpression().CloneArgs(this);
		}
	}
	#endregion

	#region CaseExpression
	/// <summary>
	/// Holds exactly one graph pattern as a branch; SwitchExpression accepts only these as
	/// children.
	/// </summary>
	public class CaseExpression : GraphPatternExpression
	{
		public CaseExpression(): base()
		{
		}

		public CaseExpression(int offset) : base(offset)
		{
		}

		public override Expression AddArg(Expression expression)
		{
			if (!(expression is GraphPatternExpression) || Count != 0)
			{
				throw new ArgumentException("expression");
			}
			return base.AddArg(expression);
		}

		public override Expression Simplify()
		{
			if (m_Args.Count == 0)
			{
				return null;
			}
			return base.Simplify();
		}

		public override string ToString()
		{
			return "CASE " + m_Args[0].ToString();
		}

		public override object Clone()
		{
			return new CaseExpression().CloneArgs(this);
		}
	}
	#endregion CaseExpression

	#region GraphExpression
	/// <summary>
	/// Scopes one AndExpression child to the graph named by the Graph token.
	/// </summary>
	public class GraphExpression : GraphPatternExpression
	{
		public Token Graph;

		public GraphExpression(Token graph)
		{
			Graph = graph;
		}

		public GraphExpression(Token graph, int offset) : base(offset)
		{
			Graph = graph;
		}

		/// <summary>
		/// The Graph token is cloned even when includeArgs is false.
		/// </summary>
		public GraphExpression(GraphExpression graphExpression, bool includeArgs)
		{
			Graph = (Token) graphExpression.Graph.Clone();
			if (includeArgs)
			{
				CloneArgs(graphExpression);
			}
		}

		public override Expression Simplify()
		{
			if (m_Args.Count == 0)
			{
				return null;
			}
			return base.Simplify();
		}

		public override object Clone()
		{
			return new GraphExpression(this, true);
		}

		public override Expression AddArg(Expression expression)
		{
			if (!(expression is AndExpression) || Count != 0)
			{
				throw new ArgumentException("expression");
			}
			return base.AddArg(expression);
		}

		public override string ToString()
		{
			return "GRAPH " + Graph.ToString() + " " + m_Args[0].ToString();
		}
	}
	#endregion GraphExpression

	#region NotExpression
	/// <summary>
	/// Pairs a variable list (an Expression used as a list) with one AndExpression body.
	/// </summary>
	public class NotExpression : GraphPatternExpression
	{
		public Expression Variables;

		public NotExpression(Expression variables)
		{
			Variables = variables;
		}

		public NotExpression(Expression variables, int offset) : base(offset)
		{
			Variables = variables;
		}

		public NotExpression(NotExpression notExpression, bool includeArgs)
		{
			Variables = (Expression) notExpression.Variables.Clone();
			if (includeArgs)
			{
				CloneArgs(notExpression);
			}
		}

		public override Expression Simplify()
		{
			if (m_Args.Count == 0)
			{
				return null;
			}
			return base.Simplify();
		}

		public override object Clone()
		{
			return new NotExpression(this, true);
		}

		public override Expression AddArg(Expression expression)
		{
			if (!(expression is AndExpression) || Count != 0)
			{
				throw new ArgumentException("expression");
			}
			return base.AddArg(expression);
		}

		/// <summary>
		/// With variables ?x and ?y and body {t.}, this prints "NOT(?x ?y) {t.}"; with no variables
		/// it prints "NOT{t.}".
		/// </summary>
		public override string ToString()
		{
			var varstr = "";
			if (Variables.Count > 0)
			{
				varstr += "(";
				for (var i = 0; i < Variables.Count; i++)
				{
					varstr += (i > 0 ? " " : "") + Variables[i].ToString();
				}
				varstr += ") ";
			}

			return ("NOT" + varstr + m_Args[0].ToString());
		}
	}
	#endregion NotExpression

	#region ForallExpression
	/// <summary>
	/// Same shape as NotExpression: a variable list plus one AndExpression body, printed with the
	/// FORALL keyword.
	/// </summary>
	public class ForallExpression : GraphPatternExpression
	{
		public Expression Variables;

		public ForallExpression(Expression variables)
		{
			Variables = variables;
		}

		public ForallExpression(Expression variables, int offset) : base(offset)
		{
			Variables = variables;
		}

		/// <summary>
		/// Both the variable list and, when includeArgs is set, the body are deep-cloned.
		/// </summary>
		public ForallExpression(ForallExpression forallExpression, bool includeArgs)
		{
			Variables = (Expression) forallExpression.Variables.Clone();
			if (includeArgs)
			{
				CloneArgs(forallExpression);
			}
		}

		public override Expression Simplify()
		{
			if (m_Args.Count == 0)
			{
				return null;
			}
			return base.Simplify();
		}

		public override object Clone()
		{
			return new ForallExpression(this, true);
		}

		public override Expression AddArg(Expression expression)
		{
			if (!(expression is AndExpression) || Count != 0)
			{
				throw new ArgumentException("expression");
			}
			return base.AddArg(expression);
		}

		public override string ToString()
		{
			var varstr = "";
			if (Variables.Count > 0)
			{
				varstr += "(";
				for (var i = 0; i < Variables.Count; i++)
				{
					varstr += (i > 0 ? " " : "") + Variables[i].ToString();
				}
				varstr += ") ";
			}

			return ("FORALL" + varstr + m_Args[0].ToString());
		}
	}
	#endregion ForallExpression

	#region GroupbyExpression
	/// <summary>
	/// Same shape again: grouping variables plus one AndExpression body, printed with the GROUPBY
	/// keyword.
	/// </summary>
	public class GroupbyExpression : GraphPatternExpression
	{
		public Expression Variables;

		public GroupbyExpression(Expression variables)
		{
			Variables = variables;
		}

		public GroupbyExpression(Expression variables, int offset) : base(offset)
		{
			Variables = variables;
		}

		public GroupbyExpression(GroupbyExpression groupbyExpression, bool includeArgs)
		{
			Variables = (Expression) groupbyExpression.Variables.Clone();
			if (includeArgs)
			{
				CloneArgs(groupbyExpression);
			}
		}

		public override Expression Simplify()
		{
			if (m_Args.Count == 0)
			{
				return null;
			}
			return base.Simplify();
		}

		public override object Clone()
		{
			return new GroupbyExpression(this, true);
		}

		public override Expression AddArg(Expression expression)
		{
			if (!(expression is AndExpression) || Count != 0)
			{
				throw new ArgumentException("expression");
			}
			return base.AddArg(expression);
		}

		public override string ToString()
		{
			var varstr = "";
			if (Variables.Count > 0)
			{
				varstr += "(";
				for (var i = 0; i < Variables.Count; i++)
				{
					varstr += (i > 0 ? " " : "") + Variables[i].ToString();
				}
				varstr += ") ";
			}

			return ("GROUPBY" + varstr + m_Args[0].ToString());
		}
	}
	#endregion GroupbyExpression

	#region SwitchExpression
	/// <summary>
	/// Takes a variable list and any number of CaseExpression children; unlike its siblings, there
	/// is no limit on the count.
	/// </summary>
	public class SwitchExpression : GraphPatternExpression
	{
		public Expression Variables;

		public SwitchExpression(Expression variables)
		{
			Variables = variables;
		}

		public SwitchExpression(Expression variables, int offset) : base(offset)
		{
			Variables = variables;
		}

		public SwitchExpression(SwitchExpression switchExpression, bool includeArgs)
		{
			Variables = (Expression) switchExpression.Variables.Clone();
			if (includeArgs)
			{
				CloneArgs(switchExpression);
			}
		}

		public override Expression Simplify()
		{
			if (m_Args.Count == 0)
			{
				return null;
			}
			return base.Simplify();
		}

		public override object Clone()
		{
			return new SwitchExpression(this, true);
		}

		public override Expression AddArg(Expression expression)
		{
			if (!(expression is CaseExpression))
			{
				throw new ArgumentException("expression");
			}
			return base.AddArg(expression);
		}

		public override string ToString()
		{
			var varstr = "";
			if (Variables.Count > 0)
			{
				varstr += "(";
				for (var i = 0; i < Variables.Count; i++)
				{
					varstr += (i > 0 ? " " : "") + Variables[i].ToString();
				}
				varstr += ") ";
			}

			// Cases are printed space-separated inside braces after the optional variable list.
			return ("SWITCH" + varstr + "{" + string.Join(" ", Util.ConvertAll<Expression, string>(m_Args.ToArray(), delegate(Expression a) { return a.ToString(); })) + "}" );
		}
	}
	#endregion SwitchExpression

	#region RowsetExpression
	/// <summary>
	/// Holds exactly one function child. Without a Simplify override, an empty rowset is not
	/// dropped.
	/// </summary>
	public class RowsetExpression : GraphPatternExpression
	{
		public RowsetExpression(): base()
		{
		}

		public RowsetExpression(int offset) : base(offset)
		{
		}

		public override Expression AddArg(Expression expression)
		{
			if (!(expression is FunctionExpression) || Count != 0)
			{
				throw new ArgumentException("expression");
			}
			return base.AddArg(expression);
		}

		public override string ToString()
		{
			return m_Args[0].ToString() + ".";
		}

		public override object Clone()
		{
			return new RowsetExpression().CloneArgs(this);
		}
	}
	#endregion
}
