// Stands for BlackBeltCoder.EasyFts: turns what a user types into a search box into a full-text CONTAINS condition.
// Words become FORMSOF(INFLECTIONAL, "word"), a word ending in * a prefix term "word*", and text in double quotes a
// phrase "a b". Terms are joined by AND; "or" (or |) between two terms joins them by OR, and "-" or "not" before a
// term gives AND NOT. Stop words are left out, as the full-text index leaves them out.
using System;
using System.Collections.Generic;
using System.Text;

namespace BlackBeltCoder
{
    public class EasyFts
    {
        private readonly HashSet<string> m_stopWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Words that are dropped from the query.
        /// </summary>
        public ICollection<string> StopWords
        {
            get { return m_stopWords; }
        }

        /// <summary>
        /// Converts the search text into a CONTAINS condition; gives an empty string when no term is left.
        /// </summary>
        public string ToFtsQuery(string searchText)
        {
            var query = new StringBuilder();
            string pending = "AND";
            int i = 0;
            string text = searchText ?? string.Empty;

            while (i < text.Length)
            {
                if (char.IsWhiteSpace(text[i]))
                {
                    i++;
                    continue;
                }

                string term;
                bool negated = false;
                if (text[i] == '-' && i + 1 < text.Length && !char.IsWhiteSpace(text[i + 1]))
                {
                    negated = true;
                    i++;
                }

                if (text[i] == '"')
                {
                    int end = text.IndexOf('"', i + 1);
                    if (end < 0)
                        end = text.Length;
                    string phrase = text.Substring(i + 1, end - i - 1).Replace("\"", "").Trim();
                    i = end + 1;
                    if (phrase.Length == 0)
                        continue;
                    term = "\"" + phrase + "\"";
                }
                else
                {
                    int start = i;
                    while (i < text.Length && !char.IsWhiteSpace(text[i]) && text[i] != '"')
                        i++;
                    string word = text.Substring(start, i - start);

                    if (!negated && (word == "|" || word.Equals("or", StringComparison.OrdinalIgnoreCase)))
                    {
                        if (query.Length > 0)
                            pending = "OR";
                        continue;
                    }
                    if (!negated && (word == "&" || word.Equals("and", StringComparison.OrdinalIgnoreCase)))
                        continue;
                    if (!negated && word.Equals("not", StringComparison.OrdinalIgnoreCase))
                    {
                        pending = "AND NOT";
                        continue;
                    }
                    if (m_stopWords.Contains(word.TrimEnd('*')) || word.Trim('*').Length == 0)
                        continue;

                    term = word.EndsWith("*") ? "\"" + word.TrimEnd('*') + "*\"" : "FORMSOF(INFLECTIONAL, \"" + word + "\")";
                }

                // CONTAINS knows AND NOT but not OR NOT
                if (negated)
                    pending = "AND NOT";

                // CONTAINS does not accept a condition that begins with NOT, so a leading negation is dropped
                if (query.Length == 0)
                {
                    if (!pending.EndsWith("NOT"))
                        query.Append(term);
                }
                else
                {
                    query.Append(' ').Append(pending).Append(' ').Append(term);
                }
                pending = "AND";
            }

            return query.ToString();
        }
    }
}
