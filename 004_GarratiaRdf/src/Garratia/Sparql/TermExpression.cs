/*
 * Wraps one token as a leaf expression that deep-clones and prints as that token, and refuses any
 * argument added to it.
 */
using System;
using PC = Wintellect.PowerCollections;

namespace Garratia.Sparql
{
	public class TermExpression : Expression
	{
		public Token Token;

		public TermExpression(Token token)
		{
			Token = token;
		}

		public TermExpression(Token token, int offset):base(offset)
		{
			Token = token;
		}

		/// <summary>
		/// Clones the token instead of sharing it, and copies arguments only when includeArgs is
		/// true.
		/// </summary>
		public TermExpression(TermExpression termExpression, bool includeArgs)
		{
			Token = (Token)termExpression.Token.Clone();
			if (includeArgs)
				CloneArgs(termExpression);
		}

		public override object Clone()
		{
			return new TermExpression(this, true);
		}

		public override Expression AddArg(Expression expression)
		{
			// A term is a leaf, so every AddArg call throws.
			throw new ArgumentException("expression");
		}

		public override string ToString()
		{
			return Token.ToString();
		}
	}
}
