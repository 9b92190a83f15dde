/*
 * Holds one search term and its match options, and renders it as display text or as a quoted
 * search term. The setter strips every non-word character, so stored values hold only word
 * characters and a null becomes empty.
 */
using System.Text.RegularExpressions;

namespace Garratia.Rdf.FullText
{
    public class FullTextPattern
    {
        /// <summary>
        /// Constructors without options default to prefix matching.
        /// </summary>
        public FullTextPattern() : this("", FullTextPatternOption.PrefixMatch) { }
        public FullTextPattern(string value) : this(value, FullTextPatternOption.PrefixMatch) { }
        public FullTextPattern(string value, FullTextPatternOption options)
        {
            Value = value;
            Options = options;
        }

        private string _value = "";
        public string Value {
            get
            {
                return _value;
            }
            set
            {
                if (value == null)
                    _value = "";
                else
                    _value = _rePatternFilter.Replace(value, "");
            }
        }
        public FullTextPatternOption Options { get; set; }

        /// <summary>
        /// Field initializers run before the constructor body, so the Value setter can use this
        /// filter during construction.
        /// </summary>
        Regex _rePatternFilter = new Regex(@"\W");

        public override string ToString() {
            // Example: "site" with PrefixMatch gives "site*"; an empty value never gets the star.
            if (Value.Length > 0 && (Options & FullTextPatternOption.PrefixMatch) != 0)
                return Value + '*';
            return Value;
        }

        public string ToSqlString() {
            // Example: "site" with PrefixMatch gives "site*" wrapped in double quotes; an empty
            // value gives an empty string, not empty quotes.
            if (Value.Length == 0) return "";
            if ((Options & FullTextPatternOption.PrefixMatch) != 0)
                return string.Format(@"""{0}*""", Value);
            else
                return string.Format(@"""{0}""", Value);
        }

        public override bool Equals(object obj) {
            return base.Equals(obj);
        }

        public int CompareTo(object obj)
        {
            // Compares the display forms, so a prefix term sorts after the same exact term.
            return ToString().CompareTo(obj.ToString());
        }
}
}
