/*
 * One ORDER BY condition: an expression and its direction. An expression that is not a plain
 * variable gets an alias (the column the compiler computes it into), and the conversion to
 * ColumnOrderDescription sorts by that alias, or else by the variable's name.
 */
using System;
using Garratia.Rdf;

namespace Garratia.Sparql
{
	public class OrderExpression
	{
		public enum OrderType { ASC, DESC }

		private Expression m_Expression;
		private OrderType m_Type;
		private string m_Alias;

		public OrderExpression(Expression expression, OrderType type)
		{
			m_Expression = expression;
			m_Type = type;
		}

		public Expression Expression
		{
			get { return m_Expression; }
		}

		public OrderType Type
		{
			get { return m_Type; }
		}

		public string Alias
		{
			get { return m_Alias; }
			set { m_Alias = value; }
		}

		public OrderExpression Clone()
		{
			OrderExpression o = new OrderExpression((Expression)m_Expression.Clone(), m_Type);
			o.m_Alias = m_Alias;
			return o;
		}

		public static explicit operator ColumnOrderDescription(OrderExpression oe)
		{
			ColumnOrderDescription cod = new ColumnOrderDescription();
			cod.Direction = oe.Type == OrderType.DESC ? 1 : -1;
			if (oe.Alias != null)
				cod.ColName = oe.Alias;
			else
				cod.ColName = ((TermExpression)oe.Expression).Token.Value;
			return cod;
		}

		public override string ToString()
		{
			if (m_Type == OrderType.DESC)
				return "DESC(" + m_Expression.ToString() + ")";
			return m_Expression.ToString();
		}
	}
}
