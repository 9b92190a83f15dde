/*
 * A FILTER pattern whose single function or term child is its condition. Simplify drops an empty
 * filter.
 */
using System;

namespace Garratia.Sparql
{
	public class FilterExpression : GraphPatternExpression
	{
		public FilterExpression(): base()
		{
		}

		public FilterExpression(int offset) : base(offset)
		{
		}

		public override Expression AddArg(Expression expression)
		{
			if (!(expression is FunctionExpression || expression is TermExpression)|| Count != 0)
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

		/// <summary>
		/// The empty form is printed as "FILTER ()" rather than failing on a missing child.
		/// </summary>
		public override string ToString()
		{
			if (m_Args.Count > 0)
			{
				return "FILTER (" + m_Args[0].ToString() + ")";
			}
			else
			{
				return "FILTER ()";
			}
		}

        public override object Clone()
        {
            return new FilterExpression().CloneArgs(this);
        }
    }
}
