using System;
using System.Collections.Generic;
using Garratia.Sparql;

namespace Garratia.Sparql
{
	/// <summary>
	/// Base class that walks an Expression tree. An expression is only rebuilt
	/// when walking one of its arguments returned a different expression.
	/// </summary>
	public class ExpressionWalker
	{
		/// <summary>
		/// Dispatches the expression to the Walk method for its type.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <returns>The walked expression</returns>
		public virtual Expression Walk(Expression expression)
		{
			if (expression is AliasExpression)
				return WalkAliasExpression(expression);
			if (expression is AndExpression)
				return WalkAndExpression(expression);
			if (expression is CaseExpression)
				return WalkCaseExpression(expression);
			if (expression is FilterExpression)
				return WalkFilterExpression(expression);
			if (expression is ForallExpression)
				return WalkForallExpression(expression);
			if (expression is FunctionExpression)
				return WalkFunctionExpression(expression);
			if (expression is GraphExpression)
				return WalkGraphExpression(expression);
			if (expression is GroupbyExpression)
				return WalkGroupbyExpression(expression);
			if (expression is NotExpression)
				return WalkNotExpression(expression);
			if (expression is OptionalExpression)
				return WalkOptionalExpression(expression);
			if (expression is RowsetExpression)
				return WalkRowsetExpression(expression);
			if (expression is SwitchExpression)
				return WalkSwitchExpression(expression);
			if (expression is TermExpression)
				return WalkTermExpression(expression);
			if (expression is TripleExpression)
				return WalkTripleExpression(expression);
			if (expression is UnionExpression)
				return WalkUnionExpression(expression);
			if (expression is GraphPatternExpression)
				return WalkGraphPatternExpression(expression);
			throw new ArgumentException("Unknown expression type", "expression");
		}

		/// <summary>
		/// Walks each argument of the expression and collects the results.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <param name="Args">Receives the walked arguments</param>
		/// <returns>True if any argument was changed</returns>
		protected bool WalkArgs(Expression expression, List<Expression> Args)
		{
			bool changed = false;
			for (int i = 0; i < expression.Count; i++)
			{
				Args.Add(Walk(expression[i]));
				if (!object.ReferenceEquals(Args[i], expression[i]))
				{
					changed = true;
				}
			}
			return changed;
		}

		/// <summary>
		/// Replaces the arguments of the expression.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <param name="Args">The new arguments</param>
		/// <returns>The expression</returns>
		protected Expression CopyArgs(Expression expression, List<Expression> Args)
		{
			expression.Clear();
			for (int i = 0; i < Args.Count; i++)
			{
				expression.AddArg(Args[i]);
			}
			return expression;
		}

		/// <summary>
		/// Walks an alias expression.
		/// </summary>
		public virtual Expression WalkAliasExpression(Expression expression)
		{
			List<Expression> args = new List<Expression>();
			if (!WalkArgs(expression, args))
				return expression;
			return CopyArgs(new AliasExpression(expression as AliasExpression, false), args);
		}

		/// <summary>
		/// Walks an and expression.
		/// </summary>
		public virtual Expression WalkAndExpression(Expression expression)
		{
			List<Expression> args = new List<Expression>();
			if (!WalkArgs(expression, args))
				return expression;
			return CopyArgs(new AndExpression(), args);
		}

		/// <summary>
		/// Walks a case expression.
		/// </summary>
		public virtual Expression WalkCaseExpression(Expression expression)
		{
			List<Expression> args = new List<Expression>();
			if (!WalkArgs(expression, args))
				return expression;
			return CopyArgs(new CaseExpression(), args);
		}

		/// <summary>
		/// Walks a filter expression.
		/// </summary>
		public virtual Expression WalkFilterExpression(Expression expression)
		{
			List<Expression> args = new List<Expression>();
			if (!WalkArgs(expression, args))
				return expression;
			return CopyArgs(new FilterExpression(), args);
		}

		/// <summary>
		/// Walks a forall expression.
		/// </summary>
		public virtual Expression WalkForallExpression(Expression expression)
		{
			List<Expression> args = new List<Expression>();
			if (!WalkArgs(expression, args))
				return expression;
			return CopyArgs(new ForallExpression(expression as ForallExpression, false), args);
		}

		/// <summary>
		/// Walks a function expression.
		/// </summary>
		public virtual Expression WalkFunctionExpression(Expression expression)
		{
			List<Expression> args = new List<Expression>();
			if (!WalkArgs(expression, args))
				return expression;
			return CopyArgs(new FunctionExpression(expression as FunctionExpression, false), args);
		}

		/// <summary>
		/// Walks a graph expression.
		/// </summary>
		public virtual Expression WalkGraphExpression(Expression expression)
		{
			List<Expression> args = new List<Expression>();
			if (!WalkArgs(expression, args))
				return expression;
			return CopyArgs(new GraphExpression(expression as GraphExpression, false), args);
		}

		/// <summary>
		/// Walks a graph pattern expression.
		/// </summary>
		public virtual Expression WalkGraphPatternExpression(Expression expression)
		{
			List<Expression> args = new List<Expression>();
			if (!WalkArgs(expression, args))
				return expression;
			return CopyArgs(new GraphPatternExpression(), args);
		}

		/// <summary>
		/// Walks a group by expression.
		/// </summary>
		public virtual Expression WalkGroupbyExpression(Expression expression)
		{
			List<Expression> args = new List<Expression>();
			if (!WalkArgs(expression, args))
				return expression;
			return CopyArgs(new GroupbyExpression(((GroupbyExpression)expression).Variables), args);
		}

		/// <summary>
		/// Walks a not expression.
		/// </summary>
		public virtual Expression WalkNotExpression(Expression expression)
		{
			List<Expression> args = new List<Expression>();
			if (!WalkArgs(expression, args))
				return expression;
			return CopyArgs(new NotExpression(expression as NotExpression, false), args);
		}

		/// <summary>
		/// Walks an optional expression.
		/// </summary>
		public virtual Expression WalkOptionalExpression(Expression expression)
		{
			List<Expression> args = new List<Expression>();
			if (!WalkArgs(expression, args))
				return expression;
			return CopyArgs(new OptionalExpression(), args);
		}

		/// <summary>
		/// Walks a rowset expression.
		/// </summary>
		public virtual Expression WalkRowsetExpression(Expression expression)
		{
			List<Expression> args = new List<Expression>();
			if (!WalkArgs(expression, args))
				return expression;
			return CopyArgs(new RowsetExpression(), args);
		}

		/// <summary>
		/// Walks a switch expression.
		/// </summary>
		public virtual Expression WalkSwitchExpression(Expression expression)
		{
			List<Expression> args = new List<Expression>();
			if (!WalkArgs(expression, args))
				return expression;
			return CopyArgs(new SwitchExpression(((SwitchExpression)expression).Variables), args);
		}

		/// <summary>
		/// Walks a term expression.
		/// </summary>
		public virtual Expression WalkTermExpression(Expression expression)
		{
			List<Expression> args = new List<Expression>();
			if (!WalkArgs(expression, args))
				return expression;
			return CopyArgs(new TermExpression(expression as TermExpression, false), args);
		}

		/// <summary>
		/// Walks a triple expression.
		/// </summary>
		public virtual Expression WalkTripleExpression(Expression expression)
		{
			List<Expression> args = new List<Expression>();
			if (!WalkArgs(expression, args))
				return expression;
			return CopyArgs(new TripleExpression(), args);
		}

		/// <summary>
		/// Walks a union expression.
		/// </summary>
		public virtual Expression WalkUnionExpression(Expression expression)
		{
			List<Expression> args = new List<Expression>();
			if (!WalkArgs(expression, args))
				return expression;
			return CopyArgs(new UnionExpression(), args);
		}
	}
}

namespace Garratia.Rdf
{
	/// <summary>
	/// Class that walks an Expression tree.
	/// </summary>
	public class ConstantFinder : ExpressionWalker
	{
		/// <summary>
		/// Parameters
		/// </summary>
		public List<QueryParam> QueryParams = new List<QueryParam>();
		private string _source;
		private int _offset;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="source">Sparql string</param>
		public ConstantFinder(string source)
		{
			_offset = 0;
			_source = source;
		}

		/// <summary>
		/// Walks the expression and sorts the parameters
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <returns></returns>
		public override Expression Walk(Expression expression)
		{
			Expression ret = base.Walk(expression);
			QueryParams.Sort(
				new Comparison<QueryParam>((a, b) => { return a.start - b.start; })
				);
			return ret;
		} 

		/// <summary>
		/// Overrides the WalkTripleExpression method in the base class.
		/// </summary>
		/// <param name="expression">The triple expression.</param>
		/// <returns>The base class WalkTripleExpression(expression) method,
		/// to be overriden as needed.</returns>
		public override Expression WalkTripleExpression(Expression expression)
		{
		    CheckExpression(expression[(expression.Count == 3) ? 0 : 1], expression.SourceOffset);
			CheckExpression(expression[(expression.Count == 3) ? 2 : 3], expression.SourceOffset);
			return base.WalkTripleExpression(expression);
		}

		private void CheckExpression(Expression exp, int offset)
		{
			if (exp is TermExpression)
			{
				TermExpression term = (TermExpression)exp;
				if (term.Token.Type == TokenType.Uri || term.Token.Type == TokenType.Literal)
				{
					string s = term.Token.Value;
					int nStart = _source.IndexOf(s, _offset);
					if(nStart == -1 && term.Token.Type == TokenType.Literal)
					{
						int nDataType = s.IndexOf('"', 1);
						if (nDataType != -1)
						{
							s = s.Substring(1, nDataType - 1);
							nStart = _source.IndexOf(s, _offset);
						}
					}
					if (nStart != -1)
					{
						int nEnd = nStart + s.Length - 1;
						if (term.Token.Type == TokenType.Uri)
						{
							nStart--; // scan for <
							nEnd++; // scan for >
						}
						QueryParams.Add(new QueryParam() { start = nStart, end = nEnd, token = term.Token });
						_offset = Math.Max(_offset, nEnd);
					}
				}
			}
		}

		/// <summary>
		/// Overrides the WalkFunctionExpression method in the base class.
		/// </summary>
		/// <param name="expression">The function expression.</param>
		/// <returns>The base class WalkFunctionExpression(expression) method,
		/// to be overriden as needed.</returns>
		public override Expression WalkFunctionExpression(Expression expression)
		{
			FunctionExpression fe = (FunctionExpression)expression;
			switch (fe.Name)
			{
				case "lt":
				case "lte":
				case "gt":
				case "gte":
					CheckExpression(fe[1], expression.SourceOffset);
					break;
			}
			return base.WalkFunctionExpression(expression);
		}
	}
	/// <summary>
	/// Query parameter
	/// </summary>
	public class QueryParam
	{
		/// <summary>
		/// Start of constant in query string
		/// </summary>
		public int start;

		/// <summary>
		/// End of constant in query string
		/// </summary>
		public int end;

		/// <summary>
		/// Constant value
		/// </summary>
		public Token token;
	}
}
