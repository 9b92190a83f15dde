using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Garratia.Rdf.FullText
{
	/// <summary>
	/// A single parsed token.
	/// </summary>
	public class FullTextToken
	{
		/// <summary>
		/// The token string.
		/// </summary>
		public String Value { get; set; }
		/// <summary>
		/// The token type.
		/// </summary>
		public FullTextTokenType TokenType { get; set; }
		/// <summary>
		/// Position of the token in the parsed expression.
		/// </summary>
		public int Position { get; set; }
		/// <summary>
		/// Length of the token.
		/// </summary>
		public int Length { get; set; }
	}

	/// <summary>
	/// A tokenizer that splits an full text expression into tokens.
	/// </summary>
	public class FullTextExpressionTokenizer
	{
		private int _pos;
		private List<FullTextToken> _tokens = new List<FullTextToken>();
		private Regex _reBeginSet = new Regex(@"^\s*([!]?[{])");
		private Regex _reEndSet = new Regex(@"^\s*([}])");
		private Regex _rePattern = new Regex(@"^\s*([\-0-9a-zA-Z\u0080-\uffff]+[*]?)");
		private Regex _reWhitespace = new Regex(@"^\s*");

		/// <summary>
		/// Collection of parsed tokens.
		/// </summary>
		public List<FullTextToken> Tokens { get { return _tokens; } }
		/// <summary>
		/// Expression string being tokenized.
		/// </summary>
		public String Source { get; private set; }

		/// <summary>
		/// Tokenizes a string
		/// </summary>
		/// <param name="s">Expression string.</param>
		public void Tokenize(string s)
		{
			_tokens.Clear();
			_pos = 0;
			this.Source = s;
			while (ReadToken()) { }
		}

		/// <summary>
		/// Reads a token.
		/// </summary>
		/// <returns>True if a token is successfully read; otherwise false.</returns>
		private bool ReadToken()
		{
			if (ReadPattern()) return true;
			if (ReadBeginSet()) return true;
			if (ReadEndSet()) return true;

			ReadWhitespace();

			TestInvalidCharacter();

			return false;
		}

		/// <summary>
		/// Tests for an invalid character.
		/// </summary>
		private void TestInvalidCharacter()
		{
			if (BufferSize == 0) return;

			string badToken = this.Buffer.Substring(0, 1);
			throw FullTextExpressionException.InvalidExpression(String.Format("Unexpected character '{0}'", badToken), _pos);
		}

		/// <summary>
		/// Reads a pattern token.
		/// </summary>
		/// <returns>True if a token was successfully read; otherwise false.</returns>
		private bool ReadPattern()
		{
			Match match = ReadBuffer(_rePattern);
			if (!match.Success) return false;

			FullTextToken token = new FullTextToken();
			char[] invalidChars = new char[] { '_' };
			int i = match.Groups[1].Value.IndexOfAny(invalidChars);
			if (i != -1)
			{
				char badChar = match.Groups[1].Value[i];
				int pos = _pos - match.Length + match.Groups[1].Index + i;
				throw FullTextExpressionException.InvalidExpression(String.Format("Unexpected character '{0}'", badChar), pos);
			}
			token.TokenType = FullTextTokenType.Pattern;
			token.Value = match.Groups[1].Value;
			token.Position = _pos - match.Length + match.Groups[1].Index;
			token.Length = match.Groups[1].Length;

			if (!FullTextStopWords.IsStopWord(token.Value))
				Tokens.Add(token);

			return true;
		}
		/// <summary>
		/// Reads the begin token.
		/// </summary>
		/// <returns>True if the token was successfully read; otherwise false.</returns>
		private bool ReadBeginSet()
		{
			Match match = ReadBuffer(_reBeginSet);
			if (!match.Success) return false;
			FullTextToken token = new FullTextToken();
			token.TokenType = FullTextTokenType.BeginSet;
			token.Value = match.Groups[1].Value;
			token.Position = _pos - match.Length + match.Groups[1].Index;
			token.Length = match.Groups[1].Length;
			Tokens.Add(token);
			return true;
		}

		/// <summary>
		/// Reads the end token.
		/// </summary>
		/// <returns>True if the token was successfully read; otherwise false.</returns>
		private bool ReadEndSet()
		{
			Match match = ReadBuffer(_reEndSet);
			if (!match.Success) return false;
			FullTextToken token = new FullTextToken();
			token.TokenType = FullTextTokenType.EndSet;
			token.Value = match.Groups[1].Value;
			token.Position = _pos - match.Length + match.Groups[1].Index;
			token.Length = match.Groups[1].Length;
			Tokens.Add(token);
			return true;
		}

		/// <summary>
		/// Reads whitespace.
		/// </summary>
		/// <returns>True if whitespace was read; otherwise false.</returns>
		private bool ReadWhitespace()
		{
			return ReadBuffer(_reWhitespace) != null;
		}

		/// <summary>
		/// Applies the specified regex to the buffer and moves the buffer pointer ahead if found.
		/// </summary>
		/// <param name="re">Regular expression.</param>
		/// <returns>Regex match of the applied regular epxression.</returns>
		private Match ReadBuffer(Regex re)
		{
			Match match = re.Match(Buffer);
			if (match.Success)
				MoveBufferPos(match.Index + match.Length);
			return match;
		}

		/// <summary>
		/// Contents of the unread buffer.
		/// </summary>
		private String Buffer
		{
			get
			{
				return Source.Substring(_pos);
			}
		}

		/// <summary>
		/// Number of characters remaining in the buffer.
		/// </summary>
		private int BufferSize
		{
			get
			{
				return Source.Length - _pos;
			}
		}

		/// <summary>
		/// Moves the buffer pointer ahead by the specified amount.
		/// </summary>
		/// <param name="offset">Number of characters to move ahead.</param>
		private void MoveBufferPos(int offset)
		{
			SetBufferPos(_pos + offset);
		}
		/// <summary>
		/// Sets the buffer to the specified position.
		/// </summary>
		/// <param name="pos">Buffer position.</param>
		private void SetBufferPos(int pos)
		{
			_pos = Math.Min(pos, Source.Length);
		}
	}
	/// <summary>
	/// Expression parser for FTS.
	/// </summary>
	public class FullTextExpressionParser
	{
		private FullTextSet _negationSet;
		private FullTextSet _currentSet;
		private Stack<FullTextToken> _tokens;

		/// <summary>
		/// Parsed expression.
		/// </summary>
		public FullTextExpression Expression { get; private set; }
		/// <summary>
		/// Underlying tokenizer for the parser.
		/// </summary>
		public FullTextExpressionTokenizer Tokenizer { get; private set; }

		/// <summary>
		/// Initializes a new instance of the FullTextExpressionParser class.
		/// </summary>
		public FullTextExpressionParser()
		{
			Tokenizer = new FullTextExpressionTokenizer();
		}

		/// <summary>
		/// Parses a string into an expression that can be applied to text.
		/// </summary>
		/// <param name="s">Full text expression.</param>
		/// <returns>Expression object parsed from the s.</returns>
		public FullTextExpression Parse(string s)
		{
			Expression = new FullTextExpression();
			_negationSet = new FullTextSet() { Options = FullTextSetOption.IsNotOneOf };
			_currentSet = null;

			try
			{
				Tokenizer.Tokenize(s);

				_tokens = new Stack<FullTextToken>();
				for (int i = Tokenizer.Tokens.Count - 1; i >= 0; i--)
				{
					_tokens.Push(Tokenizer.Tokens[i]);
				}
				Parse();

				if (_tokens.Count > 0)
				{
					FullTextToken badToken = _tokens.Pop();
					throw FullTextExpressionException.InvalidExpression("Unexpected characters encountered.", badToken.Position);
				}
				if (Expression.Sets.Count == 0)
				{
					throw FullTextExpressionException.InvalidExpression("An expression must contain at least one pattern.");
				}
			}
			catch (Exception)
			{
				Expression = null;
				throw;
			}
			return Expression;
		}
		/// <summary>
		/// Parses the entire expression.
		/// </summary>
		private void Parse()
		{
			if (ParseSimpleForm()) return;

			while (ParseSet()) { }
			if (_negationSet.Patterns.Count > 0)
			{
				Expression.Sets.Add(_negationSet);
			}
		}

		/// <summary>
		/// Parses a simple form expression (simple list of patterns).
		/// </summary>
		/// <returns>True if a simple expression is parsed; otherwise false.</returns>
		private bool ParseSimpleForm()
		{
			if (_tokens.Count == 0) return false;
			if (_tokens.Peek().TokenType != FullTextTokenType.Pattern) return false;
			int countPatterns = 0;
			while (true)
			{
				_currentSet = new FullTextSet() { Options = FullTextSetOption.IsOneOf };
				ParsePattern();
				if (_currentSet.Patterns.Count == 0) break;
				Expression.Sets.Add(_currentSet);
				countPatterns++;
			}
			_currentSet = null;
			return countPatterns > 0;
		}

		/// <summary>
		/// Parses sets of patterns.
		/// </summary>
		/// <returns>True if a set (or set list) is parsed; otherwise false.</returns>
		private bool ParseSet()
		{
			if (_tokens.Count == 0) return false; // All sets parsed
			if (_tokens.Peek().TokenType != FullTextTokenType.BeginSet) return false;

			int pos = _tokens.Peek().Position;
			string token = _tokens.Pop().Value;
			bool isNegation = (token == "!{");
			_currentSet = (isNegation) ? _negationSet : new FullTextSet() { Options = FullTextSetOption.IsOneOf };
			ParsePatternList();
			if (_tokens.Count == 0) throw FullTextExpressionException.InvalidExpression("A set must be closed.", pos); // No closing set
			if (_tokens.Peek().TokenType != FullTextTokenType.EndSet) throw FullTextExpressionException.InvalidExpression("A set must be closed.", pos); // No closing set

			_tokens.Pop();  // Pop end set

			if (_currentSet.Patterns.Count > 0)
			{
				if (!isNegation) Expression.Sets.Add(_currentSet);
				_currentSet = null;
				return true;
			}
			else
			{
				_currentSet = null;
				throw FullTextExpressionException.InvalidExpression("A set must contain at least one pattern.", pos);
			}
		}

		/// <summary>
		/// Parses a set of patterns.
		/// </summary>
		private bool ParsePatternList()
		{
			int patternCount = 0;
			while (ParsePattern()) { patternCount++; }
			return patternCount > 0;
		}

		/// <summary>
		/// Parses a single pattern.
		/// </summary>
		private bool ParsePattern()
		{
			if (_tokens.Count == 0) return false;
			if (_tokens.Peek().TokenType != FullTextTokenType.Pattern) return false;

			FullTextToken token = _tokens.Pop();
			FullTextPattern pattern = new FullTextPattern();
			if (token.Value.EndsWith("*"))
			{
				pattern.Options = FullTextPatternOption.PrefixMatch;
				pattern.Value = token.Value.Substring(0, token.Value.Length - 1);
			}
			else
			{
				pattern.Options = FullTextPatternOption.ExactMatch;
				pattern.Value = token.Value;
			}
			_currentSet.Patterns.Add(pattern);

			return true;
		}
	}
}
