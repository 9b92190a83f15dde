/*
 * Represents a named call whose arguments are functions or terms. Its ToString decides how to
 * print it: comparison, arithmetic and logical names become infix operators, "not" with one
 * argument becomes a prefix operator, and anything else is printed as name(args).
 */
using System;
using Garratia.Rdf;

namespace Garratia.Sparql
{
	public class FunctionExpression : Expression
	{
		public string Name;

		public FunctionExpression(string name)
		{
			Name = name;
		}

		public FunctionExpression(string name, int offset) : base(offset)
		{
			Name = name;
		}

		public FunctionExpression(FunctionExpression functionExpression, bool includeArgs)
		{
			Name = functionExpression.Name;
			if (includeArgs)
			{
				CloneArgs(functionExpression);
			}
		}

		public override object Clone()
		{
			return new FunctionExpression(this, true);
		}

		public override Expression AddArg(Expression expression)
		{
			if (!(expression is FunctionExpression || expression is TermExpression))
			{
				throw new ArgumentException("expression");
			}
			return base.AddArg(expression);
		}

		public override string ToString()
		{
			string infix = null;

			if (Name == "eq")
			{
				infix = "=";
			}
			else if (Name == "ne")
			{
				infix = "!=";
			}
			else if (Name == "lt")
			{
				infix = "<";
			}
			else if (Name == "gt")
			{
				infix = ">";
			}
			else if (Name == "lte")
			{
				infix = "<=";
			}
			else if (Name == "gte")
			{
				infix = ">=";
			}
			else if (Name == "add")
			{
				infix = "+";
			}
			else if (Name == "sub")
			{
				infix = "-";
			}
			else if (Name == "mul")
			{
				infix = "*";
			}
			else if (Name == "div")
			{
				infix = "/";
			}
			else if (Name == "logical-and")
			{
				infix = "&&";
			}
            else if (Name == "logical-or")
            {
                infix = "||";
            }

            // Joins all arguments with the operator, so eq(a, b) prints "a = b" and add(a, b, c)
            // prints "a + b + c".
            if (infix != null)
			{
				var infixedArgs = string.Join(string.Format(" {0} ", infix),
					Util.ConvertAll<Expression, string>(m_Args.ToArray(), delegate(Expression a)
					{
						var f = a as FunctionExpression;
						// Additive arguments under mul, div or sub are parenthesised to keep
						// precedence. For example, mul(add(a, b), c) prints "(a + b) * c", and
						// sub(a, sub(b, c)) prints "a - (b - c)".
						if (f != null && (f.Name == "add" || f.Name == "sub") && (Name == "mul" || Name == "div" || Name == "sub"))
							return "(" + a.ToString() + ")";
						return a.ToString();
					}));

                // Avoid subtle confusion between || and && by wrapping ORs in parentheses.
                if (Name == "logical-or")
                    return "(" + infixedArgs + ")";
                else
                    return infixedArgs;
			}

			if (Name == "not" && m_Args.Count == 1)
			{
				return "!(" + m_Args[0].ToString() + ")";
			}

			// Names that match neither a plain identifier nor a prefix:local form are wrapped in
			// angle brackets, so an IRI name prints as <name>(args).
			if (infix == null && !System.Text.RegularExpressions.Regex.IsMatch(Name, "^[A-Za-z_][A-Za-z0-9\\._\\-]*$", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
				&& !System.Text.RegularExpressions.Regex.IsMatch(Name, "^(([A-Za-z][A-Za-z0-9\\._\\-]*)?:([A-Za-z_0-9]([A-Za-z0-9\\._\\-]*[A-Za-z0-9_\\-])?)?)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
			{
				return "<" + Name + ">(" + String.Join(", ", Util.ConvertAll<Expression, string>(m_Args.ToArray(), delegate(Expression a) { return a.ToString(); })) + ")";
			}
			else
			{
				return Name +"(" + String.Join(", ", Util.ConvertAll<Expression, string>(m_Args.ToArray(), delegate(Expression a) { return a.ToString(); })) + ")";
			}
		}
	}
}
