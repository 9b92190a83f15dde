// Stands for SQL Server's T-SQL parser: puts the T-SQL that LINQ to SQL (SQL Server 2008 mode) and the setup tasks
// send into PostgreSQL's dialect, statement by statement.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SqlServer.StandIn
{
    /// <summary>
    /// One statement of a T-SQL batch in PostgreSQL's dialect. A procedure call (EXEC) is kept as the call of the
    /// schema's function, for the command to select from or to take the value of.
    /// </summary>
    internal sealed class PgStatement
    {
        internal string Sql;
        internal bool IsCall;
        internal string ReturnValueName;
    }

    internal static class TSql
    {
        private enum Kind { Space, Word, Number, Text, Name, Comment, Punct }

        private struct Token
        {
            internal Kind Kind;
            internal string Value;

            internal Token(Kind kind, string value)
            {
                Kind = kind;
                Value = value;
            }

            public override string ToString()
            {
                return Value;
            }
        }

        /// <summary>
        /// Splits a batch into its statements, which T-SQL needs no ';' between: at a blank line (LINQ to SQL's
        /// batches) or at a line that starts a statement, outside parentheses.
        /// </summary>
        internal static List<string> SplitBatch(string batch)
        {
            var statements = new List<string>();
            var current = new StringBuilder();
            string first = null, previous = null;
            bool lineStart = true, values = false;
            int depth = 0;
            foreach (Token token in Tokenize(batch))
            {
                if (token.Value == "(") depth++;
                if (token.Value == ")") depth--;
                bool boundary = false;
                // SQL Server ignores blank lines inside a statement, but here whitespace outside
                // parentheses holding two or more line breaks ends the statement, so a blank line
                // inside one statement splits it.
                if (token.Kind == Kind.Space && depth == 0 && token.Value.Split('\n').Length > 2)
                    boundary = true;
                else if (token.Kind == Kind.Word && depth == 0 && lineStart && first != null && StartsStatement(token.Value.ToUpperInvariant(), first, previous, values))
                    boundary = true;
                if (boundary)
                {
                    if (current.ToString().Trim().Length > 0)
                        statements.Add(current.ToString());
                    current.Clear();
                    first = previous = null;
                    values = false;
                }
                if (token.Kind == Kind.Word)
                {
                    previous = token.Value.ToUpperInvariant();
                    if (first == null) first = previous;
                    if (previous == "VALUES") values = true;
                }
                if (token.Kind == Kind.Space && token.Value.Contains("\n"))
                    lineStart = true;
                else if (token.Kind != Kind.Space)
                    lineStart = false;
                if (!(boundary && token.Kind == Kind.Space))
                    current.Append(token.Value);
            }
            if (current.ToString().Trim().Length > 0)
                statements.Add(current.ToString());
            return statements;
        }

        /// <summary>
        /// Whether a word at the start of a line begins a new statement: not where it goes on the statement before
        /// (ON DELETE, AFTER INSERT, UNION SELECT, AS SELECT, an INSERT's SELECT).
        /// </summary>
        private static bool StartsStatement(string word, string first, string previous, bool values)
        {
            if (previous == "ON" || previous == "AFTER" || previous == "BEFORE" || previous == "FOR" || previous == "OR" || previous == "OF" || previous == "INSTEAD")
                return false;
            switch (word)
            {
                case "INSERT": case "UPDATE": case "DELETE": case "CREATE": case "ALTER": case "DROP": case "EXEC":
                case "EXECUTE": case "GRANT": case "TRUNCATE": case "DECLARE": case "PRINT":
                    return true;
                case "SELECT":
                    return previous != "UNION" && previous != "ALL" && previous != "EXCEPT" && previous != "INTERSECT"
                        && previous != "AS" && (first != "INSERT" || values);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Puts one T-SQL statement into PostgreSQL's dialect; rowCount is what @@ROWCOUNT stands for.
        /// </summary>
        internal static PgStatement Translate(string statement, int rowCount)
        {
            List<Token> tokens = Tokenize(statement);
            // @@ROWCOUNT becomes a literal holding the count the caller passes. SQL Server reads
            // it when the statement runs instead.
            for (int i = 0; i < tokens.Count; i++)
            {
                Token token = tokens[i];
                if (token.Kind == Kind.Name && token.Value.StartsWith("["))
                    tokens[i] = new Token(Kind.Name, "\"" + token.Value.Substring(1, token.Value.Length - 2).Replace("]]", "]").Replace("\"", "\"\"") + "\"");
                else if (token.Kind == Kind.Text && token.Value.StartsWith("N"))
                    tokens[i] = new Token(Kind.Text, token.Value.Substring(1));
                else if (Is(token, "@@ROWCOUNT"))
                    tokens[i] = new Token(Kind.Number, rowCount.ToString(CultureInfo.InvariantCulture));
            }

            int first = Next(tokens, -1);
            if (first >= 0 && (Is(tokens[first], "EXEC") || Is(tokens[first], "EXECUTE")))
                return TranslateCall(tokens, first);

            // Only bracketed names, N'' text, @@ROWCOUNT, EXEC and TOP are rewritten; all other
            // T-SQL goes to PostgreSQL as written.
            for (int i = tokens.Count - 1; i >= 0; i--)
            {
                if (Is(tokens[i], "TOP"))
                    TranslateTop(tokens, i);
            }
            return new PgStatement { Sql = Join(tokens, 0, tokens.Count) };
        }

        /// <summary>
        /// EXEC @RETURN_VALUE = [dbo].[P] @a = @p0, @b = @p1 becomes "dbo"."P"("a" => @p0, "b" => @p1).
        /// </summary>
        private static PgStatement TranslateCall(List<Token> tokens, int exec)
        {
            var result = new PgStatement { IsCall = true };
            int i = Next(tokens, exec);
            int afterName = Next(tokens, i);
            if (tokens[i].Value.StartsWith("@") && afterName >= 0 && tokens[afterName].Value == "=")
            {
                result.ReturnValueName = tokens[i].Value;
                i = Next(tokens, afterName);
            }

            var call = new StringBuilder();
            while (i >= 0 && (tokens[i].Kind == Kind.Name || tokens[i].Kind == Kind.Word || tokens[i].Value == ".") && !tokens[i].Value.StartsWith("@"))
            {
                call.Append(tokens[i].Value);
                i = Next(tokens, i);
            }
            call.Append("(");
            bool firstArgument = true;
            while (i >= 0)
            {
                if (tokens[i].Value == ",")
                {
                    i = Next(tokens, i);
                    continue;
                }
                string name = null;
                int equals = Next(tokens, i);
                if (tokens[i].Value.StartsWith("@") && equals >= 0 && tokens[equals].Value == "=")
                {
                    name = tokens[i].Value.Substring(1);
                    i = Next(tokens, equals);
                }
                var value = new StringBuilder();
                while (i >= 0 && tokens[i].Value != "," && !Is(tokens[i], "OUTPUT") && !Is(tokens[i], "OUT"))
                {
                    value.Append(tokens[i].Value);
                    i = Next(tokens, i);
                }
                if (i >= 0 && tokens[i].Value != ",")
                    i = Next(tokens, i);
                if (!firstArgument)
                    call.Append(", ");
                call.Append(name == null ? value.ToString() : "\"" + name + "\" => " + value);
                firstArgument = false;
            }
            call.Append(")");
            result.Sql = call.ToString();
            return result;
        }

        /// <summary>
        /// SELECT TOP (n) ... becomes SELECT ... LIMIT n, the LIMIT closing the query the TOP stands in.
        /// </summary>
        private static void TranslateTop(List<Token> tokens, int top)
        {
            // Only the count after TOP moves into LIMIT; SQL Server's PERCENT or WITH TIES after
            // it stays in the query as words.
            int start = Next(tokens, top), end;
            if (start < 0)
                return;
            string limit;
            if (tokens[start].Value == "(")
            {
                end = start;
                for (int depth = 0; end < tokens.Count; end++)
                {
                    if (tokens[end].Value == "(") depth++;
                    if (tokens[end].Value == ")" && --depth == 0) break;
                }
                limit = Join(tokens, start + 1, end);
            }
            else
            {
                end = start;
                limit = tokens[start].Value;
            }
            int close = end + 1;
            for (int depth = 0; close < tokens.Count; close++)
            {
                if (tokens[close].Value == "(") depth++;
                if (tokens[close].Value == ")" && depth-- == 0) break;
            }
            tokens.Insert(close, new Token(Kind.Word, " LIMIT " + limit + (close < tokens.Count ? " " : "")));
            tokens.RemoveRange(top, end - top + 1);
        }

        private static bool Is(Token token, string word)
        {
            return token.Kind == Kind.Word && string.Equals(token.Value, word, StringComparison.OrdinalIgnoreCase);
        }

        private static int Next(List<Token> tokens, int index)
        {
            for (int i = index + 1; i < tokens.Count; i++)
                if (tokens[i].Kind != Kind.Space && tokens[i].Kind != Kind.Comment)
                    return i;
            return -1;
        }

        private static string Join(List<Token> tokens, int from, int to)
        {
            var text = new StringBuilder();
            for (int i = from; i < to; i++)
                text.Append(tokens[i].Value);
            return text.ToString();
        }

        private static List<Token> Tokenize(string sql)
        {
            var tokens = new List<Token>();
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                int start = i;
                Kind kind;
                if (char.IsWhiteSpace(c))
                {
                    while (i < sql.Length && char.IsWhiteSpace(sql[i])) i++;
                    kind = Kind.Space;
                }
                else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    while (i < sql.Length && sql[i] != '\n') i++;
                    kind = Kind.Comment;
                }
                else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
                {
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? sql.Length : end + 2;
                    kind = Kind.Comment;
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\''))
                {
                    i = Quoted(sql, c == '\'' ? i : i + 1, '\'');
                    kind = Kind.Text;
                }
                else if (c == '[')
                {
                    i = Quoted(sql, i, ']');
                    kind = Kind.Name;
                }
                else if (c == '"')
                {
                    i = Quoted(sql, i, '"');
                    kind = Kind.Name;
                }
                else if (c == '$' && i + 1 < sql.Length && (sql[i + 1] == '$' || char.IsLetter(sql[i + 1])) && sql.IndexOf('$', i + 1) > 0)
                {
                    // Dollar-quoted text such as $body$...$body$ is PostgreSQL's quoting, which
                    // T-SQL does not have; here it is one text token running to the next copy of
                    // the same tag.
                    string tag = sql.Substring(i, sql.IndexOf('$', i + 1) - i + 1);
                    int end = sql.IndexOf(tag, i + tag.Length, StringComparison.Ordinal);
                    i = end < 0 ? sql.Length : end + tag.Length;
                    kind = Kind.Text;
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                {
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || sql[i] == '$')) i++;
                    kind = Kind.Word;
                }
                else if (char.IsDigit(c))
                {
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '.')) i++;
                    kind = Kind.Number;
                }
                else if (c == '=' && i + 1 < sql.Length && sql[i + 1] == '>')
                {
                    i += 2;
                    kind = Kind.Punct;
                }
                else
                {
                    i++;
                    kind = Kind.Punct;
                }
                tokens.Add(new Token(kind, sql.Substring(start, i - start)));
            }
            return tokens;
        }

        /// <summary>
        /// The end of a quoted text or name that starts at start; a doubled closing quote stays inside.
        /// </summary>
        private static int Quoted(string sql, int start, char close)
        {
            int i = start + 1;
            while (i < sql.Length)
            {
                if (sql[i] == close)
                {
                    if (i + 1 < sql.Length && sql[i + 1] == close)
                    {
                        i += 2;
                        continue;
                    }
                    return i + 1;
                }
                i++;
            }
            return i;
        }
    }
}
