/*
 * Parses Turtle text into RDF triples by recursive descent over a TurtleReaderInputBuffer. Each
 * triple goes to the base reader's data source as soon as its object has been read. Parse reads
 * statements until the buffer is exhausted. A statement is whitespace, an @prefix or @base
 * directive, or a subject with a predicate-object list, and the last two must end with '.'. The
 * Get methods generally peek and return false when their construct is absent, and throw
 * RdfReaderException once they are partway into it. Directives change state that later calls read:
 * NamespacePrefixes expands qnames and m_options.BaseUri resolves URI references, while _bNodes
 * shares labelled blank nodes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace Garratia.Rdf
{
    public class TurtleReader : RdfReader
    {
        /// <summary>
        /// Single-character regex alternations, matched unanchored against a one-character string,
        /// so a character passes if it falls in any listed range.
        /// </summary>
        string _nameStartCharPattern;
        /// <summary>
        /// Extends the start set with '-', digits, middle dot and combining ranges, so "ex-1"
        /// continues a name but '-' or a digit cannot begin one.
        /// </summary>
        string _nameCharPattern;
        string _stringPattern;
        string _longStringPattern;
        string _sCharacterPattern;
        string _lCharacterPattern;
        string _eCharacterPattern;
        string _eCharacterNoX22Pattern;
        string _characterPattern;
        string _characterNoX22Pattern;
        string _quotedStringPattern;
        string _hexPattern;
        /// <summary>
        /// Maps a "_:label" to the blank node made on its first use, so every later use of the same
        /// label yields the same node; Parse does not clear it.
        /// </summary>
        Dictionary<string, RdfUri> _bNodes = new Dictionary<string, RdfUri>();
        /// <summary>
        /// Replaced on each Parse call; every Get method reads through it.
        /// </summary>
        TurtleReaderInputBuffer _buffer;
        /// <summary>
        /// Counts each triple passed to the data source; Parse returns it but does not reset it.
        /// </summary>
        int _tripCounter;
        bool _processingCollection;
        bool _subjectWasBlankOrCollection = false;

        #region constructors

        public TurtleReader(DataSource datasource) : base(datasource)
        {
            Initialize();
        }

        public TurtleReader(DataSource datasource, RdfReaderOptions options)
            : base(datasource, options)
        {
            Initialize();
        }
        #endregion

        /// <summary>
        /// Runs GetStatement until the buffer reports end of input, so empty input returns the
        /// counter without emitting anything. A position where no statement can start throws with
        /// the buffer's zero-based line and offset.
        /// </summary>
        public override int Parse(TextReader textReader)
        {
            _buffer = new TurtleReaderInputBuffer(textReader);

            while (!_buffer.EndOfBuffer)
            {
                _buffer.UpdateDebugInfo();
                if (!GetStatement()) throw new RdfReaderException("Statement expected.", _buffer.Line, _buffer.Offset);
            }
            return _tripCounter;
        }

        /// <summary>
        /// _nameCharPattern is composed from _nameStartCharPattern, so the start pattern must be
        /// assigned first.
        /// </summary>
        private void Initialize()
        {
            _nameStartCharPattern = @"[A-Z]|_|[a-z]|[\u00C0-\u00D6]|[\u00D8-\u00F6]|[\u00F8-\u02FF]|[\u0370-\u037D]|" +
                @"[\u037F-\u1FFF]|[\u200C-\u200D]|[\u2070-\u218F]|[\u2C00-\u2FEF]|[\u3001-\uD7FF]|" +
                @"[\uF900-\uFDCF]|[\uFDF0-\uFFFD]";
            _nameCharPattern = string.Format(@"{0}|-|[0-9]|\u00B7|[\u0300-\u036F]|[\u203F-\u2040]", _nameStartCharPattern);
            _hexPattern = string.Format(@"([\x30-\x39]|[\x41-\x46])");
            _characterPattern = string.Format(@"(\\u{0}{0}{0}{0}|\\U{0}{0}{0}{0}{0}{0}{0}{0}|\\|[\x20-\x5B]|[\x5D-\uFFFF])", _hexPattern);
            _characterNoX22Pattern = string.Format(@"(\\u{0}{0}{0}{0}|\\U{0}{0}{0}{0}{0}{0}{0}{0}|\\|[\x20-\x21]|[\x23-\x5B]|[\x5D-\uFFFF])", _hexPattern);
            _eCharacterNoX22Pattern = string.Format(@"({0}|\t|\n|\r)", _characterNoX22Pattern);
            _eCharacterPattern = string.Format(@"({0}|\t|\n|\r)", _characterPattern);
            _lCharacterPattern = string.Format(@"({0}|\""|\x09|\x0A|\x0D)", _eCharacterPattern);
            _sCharacterPattern = string.Format(@"(({0})|\"")", _eCharacterNoX22Pattern);
            _stringPattern = string.Format(@"(\x22{0}*\x22)", _sCharacterPattern);
            _longStringPattern = string.Format(@"(\x22\x22\x22{0}*\x22\x22\x22)", _lCharacterPattern);
            _quotedStringPattern = string.Format(@"({0}|{1})", _stringPattern, _longStringPattern);
        }

        #region grammar

        private void EmitTriple(RdfUri subject, RdfUri predicate, RdfValue obj)
        {
            _tripCounter++;
            // m_ds and m_options come from the base reader; every triple is stored under the
            // options' Context.
            m_ds.Add(m_options.Context, subject, predicate, obj);
        }

        private bool GetStatement()
        {
            // Whitespace or a comment alone counts as a statement, so Parse moves past blank lines
            // and comments without needing a '.'.
            if (GetWhiteSpace()) return true;
            if (GetDirective() || GetTriples())
            {
                GetWhiteSpace();
                // A directive or triple block without its closing '.' falls through to false, and
                // Parse then throws "Statement expected.".
                if (GetSpecificChar('.')) return true;
            }
            return false;
        }

        private bool GetSpecificChars(string characters)
        {
            // Matches only against the rest of the current line, so a multi-character token cannot
            // span a line break. Because it checks before consuming, nothing is read on a
            // mismatch.
            if (!_buffer.RestOfCurrentLine().StartsWith(characters)) return false;
            for (int i = 0; i < characters.Length; i++) GetSpecificChar(characters[i]);
            return true;
        }

        private bool GetSpecificChar(char character)
        {
            return GetSpecificChar(character, false);
        }

        private bool GetSpecificChar(char character, bool ignoreCase)
        {
            char c = (char)_buffer.Peek();
            if (c == character || (ignoreCase && c.ToString().ToLower().Equals(character.ToString().ToLower())))
            {
                character = (char)_buffer.Read();
                return true;
            }
            return false;
        }

        private bool GetDirective()
        {
            // Once '@' is consumed, anything other than "prefix" or "base" throws instead of
            // returning false.
            if (!GetSpecificChars("@")) return false;
            if (GetPrefixID() || GetBase()) return true;
            throw new RdfReaderException("'Prefix' or 'Base' directive expected.", _buffer.Line, _buffer.Offset);
        }

        private bool GetBase()
        {
            if (!GetSpecificChars("base")) return false;
            if (!GetWhiteSpace()) throw new RdfReaderException("Whitespace expected.", _buffer.Line, _buffer.Offset);
            RdfUri uriRef;
            if (!GetUriRef(out uriRef)) throw new RdfReaderException("URI expected.", _buffer.Line, _buffer.Offset);
            // Later URI references resolve against this base. The new base was itself resolved
            // against the previous one inside GetUriRef.
            this.m_options.BaseUri = uriRef;
            return true;
        }

        private bool GetPrefixID()
        {
            if (!GetSpecificChars("prefix")) return false;
            if (!GetWhiteSpace()) throw new RdfReaderException("Whitespace expected.", _buffer.Line, _buffer.Offset);
            string prefixName;
            // The name is optional: in "@prefix : <x>" it stays null and is stored under the empty
            // key below.
            GetPrefixName(out prefixName);
            if (!GetSpecificChar(':')) throw new RdfReaderException("':' expected.", _buffer.Line, _buffer.Offset);
            GetWhiteSpace();
            RdfUri uriRef;
            if (!GetUriRef(out uriRef)) throw new RdfReaderException("URI expected.", _buffer.Line, _buffer.Offset);
            
            if (prefixName == null) prefixName = "";
            // Uses the indexer, so redefining a prefix overwrites it. Qnames already parsed keep
            // the old expansion and later ones get the new one.
            NamespacePrefixes[prefixName] = uriRef.Value;
            return true;
        }

        private bool GetUriRef(out RdfUri uriRef)
        {
            if (!GetSpecificChar('<'))
            {
                uriRef = null;
                return false;
            }
            string relativeUri;
            if (GetRelativeUri(out relativeUri))
            {
                if (!GetSpecificChar('>')) throw new RdfReaderException("'>' expected.", _buffer.Line, _buffer.Offset);
                uriRef = new RdfUri(UriUtil.ToAbsolute((string)m_options.BaseUri, (string)new RdfUri(relativeUri)));
                return true;
            }
            throw new RdfReaderException("URI expected.", _buffer.Line, _buffer.Offset);
        }

        /// <summary>
        /// Always succeeds; "&lt;&gt;" produces an empty string, which is still passed on for
        /// resolution.
        /// </summary>
        private bool GetRelativeUri(out string relativeUri)
        {
            StringBuilder uriBuilder = new StringBuilder();
            string uChar;
            // Stops at '>' or at any character GetCharacter rejects, such as the "\r\n" ending
            // each buffered line. A URI therefore cannot span lines, and an unclosed '<' ends in
            // "'>' expected.".
            while (GetUCharacter(out uChar))
            {
                uriBuilder.Append(uChar);
            }

            relativeUri = uriBuilder.ToString();
            return true;
        }

        private bool GetUCharacter(out string uChar)
        {
            StringBuilder uCharBuilder = new StringBuilder();
            // '>' is tested first because it lies inside GetCharacter's accepted range and would
            // otherwise be read into the URI.
            if (Regex.Match(_buffer.PeekChar().ToString(), @"\x3E").Success)
            {
                uChar = null;
                return false;
            }
            else if (GetCharacter(out uChar)) return true;
            else if (_buffer.Peek() == '\\')
            {
                uCharBuilder.Append((char)_buffer.Read());
                if (_buffer.Peek() == '>') uCharBuilder.Append((char)_buffer.Peek());
                else throw new RdfReaderException("'>' expected");
            }
            else return false;
            uChar = uCharBuilder.ToString();
            return true;
        }

        private bool GetCharacter(out string character)
        {
            StringBuilder sb = new StringBuilder();
            character = null;
            if (_buffer.EndOfBuffer) return false;
            if (Regex.Match(_buffer.PeekChar().ToString(), @"[\x20-\x5B]|[\x5D-\uFFFF]").Success)
            {
                sb.Append((char)_buffer.Read());
            }
            else if (_buffer.Peek() == '\\')
            {
                sb.Append((char)_buffer.Read());
                if (_buffer.Peek() == '\\')
                {
                    sb.Append((char)_buffer.Read());
                }
                else if (_buffer.Peek() == 'u')
                {
                    sb.Append((char)_buffer.Read());
                    for (int i = 0; i < 4; i++)
                    {
                        char hex;
                        if (GetHex(out hex)) sb.Append(hex);
                        else throw new RdfReaderException("Hex digit expected.", _buffer.Line, _buffer.Offset);
                    }
                }
                else if (_buffer.Peek() == 'U')
                {
                    sb.Append((char)_buffer.Read());
                    for (int i = 0; i < 6; i++)
                    {
                        char hex;
                        if (GetHex(out hex)) sb.Append(hex);
                        else throw new RdfReaderException("Hex digit expected.", _buffer.Line, _buffer.Offset);
                    }
                }
                else throw new RdfReaderException("'u', 'U', or '\\' expected.", _buffer.Line, _buffer.Offset);
            }
            else
            {
                character = null;
                return false;
            }

            character = sb.ToString();
            return true;
        }

        private bool GetHex(out char hex)
        {
            // The character is uppercased only for the test, so 'a'-'f' are accepted and returned
            // as they appear in the input.
            if (Regex.Match(_buffer.PeekChar().ToString().ToUpper(), @"[\x30-\x39]|[\x41-\x46]").Success)
            {
                hex = (char)_buffer.Read();
                return true;
            }
            hex = '\x00';
            return false;
        }

        /// <summary>
        /// On failure the out value is the unconsumed next character.
        /// </summary>
        private bool GetNameChar(out char nameChar)
        {
            if (Regex.Match(_buffer.PeekChar().ToString(), _nameCharPattern).Success)
            {
                nameChar = _buffer.ReadChar();
                return true;
            }
            else
            {
                nameChar = _buffer.PeekChar();
                return false;
            }
        }

        private bool GetNameStartChar(out char nameStartChar)
        {
            if (Regex.Match(_buffer.PeekChar().ToString(), _nameStartCharPattern).Success)
            {
                nameStartChar = _buffer.ReadChar();
                return true;
            }
            else
            {
                nameStartChar = _buffer.PeekChar();
                return false;
            }
        }

        private bool GetPrefixName(out string prefixName)
        {
            StringBuilder nameBuilder = new StringBuilder();
            // '_' is rejected here even though it is a valid name start, so "_:b1" is left for
            // GetNodeID instead of being read as prefix "_".
            if (_buffer.Peek() == '_')
            {
                prefixName = null;
                return false;
            }
            char nameChar;
            if (!GetNameStartChar(out nameChar))
            {
                prefixName = null;
                return false;
            }
            nameBuilder.Append(nameChar);
            while (GetNameChar(out nameChar)) nameBuilder.Append(nameChar);
            prefixName = nameBuilder.ToString();
            return true;
        }

        private bool GetTriples()
        {
            RdfUri subject;
            if (!GetSubject(out subject)) return false;

            GetWhiteSpace();
            // A subject must be followed by at least one predicate and object; "ex:s ." throws.
            if (!GetPredicateObjectList(subject)) throw new RdfReaderException("Predicate/Object list expected.", _buffer.Line, _buffer.Offset);

            return true;
        }

        private bool GetSubject(out RdfUri subject)
        {
            subject = null;
            return (GetResource(out subject) || GetBlank(out subject));
        }

        private bool GetPredicateObjectList(RdfUri subject)
        {
            RdfUri predicate;
            if (!GetVerb(out predicate)) return false;

            GetWhiteSpace();
            if (!GetObjectList(subject, predicate)) throw new RdfReaderException("Object list expected.", _buffer.Line, _buffer.Offset);

            GetWhiteSpace();
            // Each ';' may introduce another predicate. If no verb follows, the loop ends, so a
            // trailing ';' before '.' or ']' is accepted.
            while (_buffer.Peek() == ';')
            {
                GetSpecificChar(';');

                GetWhiteSpace();
                if (!GetVerb(out predicate)) break;

                GetWhiteSpace();
                if (!GetObjectList(subject, predicate)) throw new RdfReaderException("Object list expected.", _buffer.Line, _buffer.Offset);

                GetWhiteSpace();
            }

            return true;
        }

        private bool GetObjectList(RdfUri subject, RdfUri predicate)
        {
            RdfValue obj;

            if (!GetObject(out obj)) return false;
            // Triples are emitted as each object completes, so a nested blank node's own triples
            // are stored before the triple that uses it.
            EmitTriple(subject, predicate, obj);
            
            GetWhiteSpace();
            while (_buffer.Peek() == ',')
            {
                GetSpecificChar(',');

                GetWhiteSpace();
                // A ',' commits to another object; "ex:o ," followed by '.' throws "Object
                // expected.".
                if (!GetObject(out obj)) throw new RdfReaderException("Object expected.", _buffer.Line, _buffer.Offset);
                EmitTriple(subject, predicate, obj);

                GetWhiteSpace();
            }

            return true;
        }

        private bool GetObject(out RdfValue obj)
        {
            obj = null;
            GetWhiteSpace();

            RdfUri val;
            // Resources are tried before literals. For "true" the qname attempt reads the name,
            // finds no ':', rewinds, and the literal path then succeeds.
            if (GetResource(out val) || GetBlank(out val))
            {
                obj = val;
                return true;
            }
            else if (GetLiteral(out obj)) return true;
            return false;
        }

        private bool GetLiteral(out RdfValue literal)
        {
            // Order matters. "1.5e3" must be tried as double first, or decimal would take "1.5"
            // and leave "e3". "1.5" fails double, which needs an exponent, and matches decimal.
            // Integer comes after both, or it would stop at "1".
            if (GetDouble(out literal) || GetDecimal(out literal) || GetInteger(out literal) || GetBoolean(out literal)) return true;

            StringBuilder literalBuilder = new StringBuilder();

            string quotedString;
            if (!GetQuotedString(out quotedString)) return false;
            literalBuilder.Append(quotedString);

            if (GetSpecificChar('@'))
            {
                literalBuilder.Append("@");
                if (!GetLanguage(out quotedString)) throw new RdfReaderException("Language expected.", _buffer.Line, _buffer.Offset);
                literalBuilder.Append(quotedString);
            }
            if (GetSpecificChars("^^"))
            {
                literalBuilder.Append("^^");
                RdfUri resource;
                if (!GetResource(out resource)) throw new RdfReaderException("Datatype expected.", _buffer.Line, _buffer.Offset);
                literalBuilder.Append(resource.ToString());
            }

            // The quoted text, including its quotes and any "@lang" or "^^" datatype suffix, is
            // rebuilt as one string, e.g. "chat"@fr, and handed to RdfValue.Parse.
            literal = RdfValue.Parse(literalBuilder.ToString());

            return true;
        }

        private bool GetLanguage(out string language)
        {
            char c = _buffer.PeekChar();
            if (Regex.Match(c.ToString(), "[a-zA-Z]").Success)
            {
                StringBuilder lBuilder = new StringBuilder();
                while (Regex.Match(_buffer.PeekChar().ToString(), "[a-zA-Z]").Success) lBuilder.Append((char)_buffer.Read());
                while (_buffer.PeekChar() == '-')
                {
                    lBuilder.Append((char)_buffer.Read());
                    if (!Regex.Match(_buffer.PeekChar().ToString(), "[a-zA-Z0-9]").Success) throw new RdfReaderException("Invalid character in language.", _buffer.Line, _buffer.Offset);
                    while (Regex.Match(_buffer.PeekChar().ToString(), "[a-zA-Z0-9]").Success) lBuilder.Append((char)_buffer.Read());
                }
                language = lBuilder.ToString();
                return true;
            }
            else
            {
                language = null;
                return false;
            }
        }

        private bool GetInteger(out RdfValue integer)
        {
            // Anchored at the current offset within the current line. The optional sign stays in
            // the lexical form, so "+42" becomes the literal "+42" typed xsd:int.
            Match m = Regex.Match(_buffer.RestOfCurrentLine(), @"^([-]|[+])?([0-9])+");
            if (!m.Success)
            {
                integer = null;
                return false;
            }

            _buffer.Advance(m.Value.Length);
            integer = new RdfLiteral(m.Value, "http://www.w3.org/2001/XMLSchema#int");
            return true;
        }

        private bool GetDouble(out RdfValue dbl)
        {
            string exponentPattern = @"([eE]([-]|[+])?[0-9]+)";
            // Each alternative requires an exponent: "1e5", "3.E1", ".5E-2" and "-2.0e+3" all
            // match.
            string pattern = string.Format(@"^([-]|[+])?([0-9]+[.][0-9]*{0}|[.]([0-9])+{0}|([0-9])+{0})", exponentPattern);

            Match m = Regex.Match(_buffer.RestOfCurrentLine(), pattern);
            if (!m.Success)
            {
                dbl = null;
                return false;
            }

            _buffer.Advance(m.Value.Length);
            dbl = new RdfLiteral(m.Value, "http://www.w3.org/2001/XMLSchema#double");
            return true;
        }

        private bool GetDecimal(out RdfValue dec)
        {
            // Matches forms with a point but no exponent, such as "3.", ".5" and "-0.25".
            string pattern = @"^([-]|[+])?([0-9]+\.[0-9]*|\.([0-9])+)";

            Match m = Regex.Match(_buffer.RestOfCurrentLine(), pattern);
            if (!m.Success)
            {
                dec = null;
                return false;
            }

            _buffer.Advance(m.Value.Length);
            dec = new RdfLiteral(m.Value, "http://www.w3.org/2001/XMLSchema#decimal");
            return true;
        }

        private bool GetBoolean(out RdfValue boolean)
        {
            // A prefix match only: the four characters "true" are consumed from "trueish", leaving
            // "ish".
            Match m = Regex.Match(_buffer.RestOfCurrentLine(), @"^true");
            if (!m.Success) m = Regex.Match(_buffer.RestOfCurrentLine(), @"^false");
            if (!m.Success)
            {
                boolean = null;
                return false;
            }
            _buffer.Advance(m.Value.Length);
            boolean = new RdfLiteral(m.Value, "http://www.w3.org/2001/XMLSchema#boolean");
            return true;
        }

        private bool GetQuotedString(out string quotedString)
        {
            if (_buffer.Peek() != '"')
            {
                quotedString = null;
                return false;
            }
            // The long form is tried first, or the opening """ would parse as an empty string
            // followed by a stray quote.
            if (GetLongString(out quotedString)) return true;
            if (GetString(out quotedString)) return true;
            throw new RdfReaderException("String expected.", _buffer.Line, _buffer.Offset);
        }

        private bool GetString(out string str)
        {
            StringBuilder sb = new StringBuilder();
            if (!GetSpecificChar('"'))
            {
                str = null;
                return false;
            }
            sb.Append('"');

            string sChar;
            while (GetSCharacter(out sChar)) sb.Append(sChar);

            // A short string meets the control character CR at the end of its line, so an
            // unterminated string throws here.
            if (!GetSpecificChar('"')) throw new RdfReaderException("'\"' expected.", _buffer.Line, _buffer.Offset);
            sb.Append('"');
            str = sb.ToString();
            return true;
        }

        private bool GetSCharacter(out string sCharacter)
        {
            // An escaped quote is checked before the bare quote, so \" does not end the string; it
            // is kept as two characters.
            if (Regex.Match(_buffer.RestOfCurrentLine(), @"^\\""").Success)
            {
                GetSpecificChars("\\\"");
                sCharacter = "\\\"";
                return true;
            }
            else if (_buffer.Peek() == '"')
            {
                sCharacter = null;
                return false;
            }
            else if (GetECharacter(out sCharacter)) return true;

            return false;
        }

        private bool GetECharacter(out string eCharacter)
        {
            // Only \t, \n and \r, in either case, are handled here, kept as backslash plus the
            // letter as read. Every other escape goes to GetCharacter.
            if (Regex.Match(_buffer.RestOfCurrentLine(), @"^\\(t|T|n|N|r|R)").Success)
            {
                GetSpecificChar('\\');
                eCharacter = string.Format(@"\{0}", _buffer.ReadChar());
                return true;
            }
            return GetCharacter(out eCharacter);
        }

        private bool GetLongString(out string longString)
        {
            if (!Regex.Match(_buffer.RestOfCurrentLine(), @"^\x22\x22\x22").Success)
            {
                longString = null;
                return false;
            }
            for (int i = 0; i < 3; i++)
            {
                if (!GetSpecificChar('"')) throw new RdfReaderException("'\"' expected.", _buffer.Line, _buffer.Offset);
            }
            
            StringBuilder sb = new StringBuilder();
            // All three opening quotes are consumed but a single '"' is recorded, so the result
            // has the same shape as a short string.
            sb.Append("\"");
            string lCharacter;
            while (GetLCharacter(out lCharacter))
            {
                sb.Append(lCharacter);
                // The first of the three closing quotes is appended as an ordinary character,
                // which gives the result its closing '"'. The loop then breaks and the next two
                // quotes are consumed below. Example: """ab""" yields "ab".
                if (lCharacter == "\"" && _buffer.RestOfCurrentLine().StartsWith("\"\"")) break;
            }
            for (int i = 0; i < 2; i++)
            {
                if (!GetSpecificChar('"')) throw new RdfReaderException("'\"' expected.", _buffer.Line, _buffer.Offset);
            }
            longString = sb.ToString();

            // Raw line breaks and tabs are turned into escape text, so the value has the form of a
            // short-string literal. Because ReadLine drops the original terminator and the buffer
            // appends "\r\n", a newline inside the string becomes \r\n.
            longString = longString.Replace("\r", "\\r");
            longString = longString.Replace("\n", "\\n");
            longString = longString.Replace("\t", "\\t");

            return true;
        }

        private bool GetLCharacter(out string lCharacter)
        {
            if (_buffer.RestOfCurrentLine().StartsWith("\\\""))
            {
                GetSpecificChars("\\\"");
                lCharacter = "\\\"";
                return true;
            }

            int c = _buffer.Peek();
            // Raw tab, CR and LF are allowed only in long strings. Reading past the line's end
            // makes the buffer load the next line, so the string can continue there.
            if (c == (int)'\t' || c == (int)'\n' || c == (int)'\r')
            {
                lCharacter = _buffer.ReadChar().ToString();
                return true;
            }

            return (GetECharacter(out lCharacter));
        }

        private bool GetVerb(out RdfUri predicate)
        {
            if (GetPredicate(out predicate)) return true;

            // 'a' is tried only after predicate parsing fails, so a qname such as "a:b" is read as
            // a resource.
            if (GetSpecificChar('a'))
            {
                predicate = (RdfUri)"http://www.w3.org/1999/02/22-rdf-syntax-ns#type";
                return true;
            }
            return false;
        }

        private bool GetPredicate(out RdfUri predicate)
        {
            return GetResource(out predicate);
        }

        private bool GetResource(out RdfUri resource)
        {
            if (GetUriRef(out resource) || GetQname(out resource)) return true;

            return false;
        }

        private bool GetQname(out RdfUri qname)
        {
            StringBuilder qnameBuilder = new StringBuilder();

            string prefixName;
            // Mark records only an offset in the current line. Name characters exclude CR and LF,
            // so the prefix read cannot leave the line and the rewind stays valid.
            int i = _buffer.Mark();
            GetPrefixName(out prefixName);

            if (!GetSpecificChar(':'))
            {
                _buffer.Rewind(i);
                qname = null;
                return false;
            }

            if (prefixName != null)
            {
                // A named prefix must already be declared; "ex:x" before any "@prefix ex:" throws.
                if (NamespacePrefixes.ContainsKey(prefixName)) qnameBuilder.Append(NamespacePrefixes[prefixName]);
                else throw new RdfReaderException(string.Format("The prefix '{0}' has not been defined.", prefixName), _buffer.Line, _buffer.Offset);
            }

            string name;
            if (qnameBuilder.Length == 0 && NamespacePrefixes.ContainsKey(""))
                qnameBuilder.Append(NamespacePrefixes[""]);

            if (GetName(out name))
            {
                qnameBuilder.Append(name);
            }
            
            // The local name is optional, so "ex:" alone expands to the namespace itself. Qnames
            // are not resolved against BaseUri.
            qname = new RdfUri(qnameBuilder.ToString());
            return true;
        }

        private bool GetName(out string name)
        {
            StringBuilder nameBuilder = new StringBuilder();
            char nameChar;
            if (GetNameStartChar(out nameChar)) nameBuilder.Append(nameChar);
            else
            {
                name = null;
                return false;
            }
            while (GetNameChar(out nameChar)) nameBuilder.Append(nameChar);
            name = nameBuilder.ToString();
            return true;
        }

        private bool GetBlank(out RdfUri val)
        {
            val = null;
            string nodeID;

            if (GetNodeID(out nodeID))
            {  
                if (!_bNodes.ContainsKey(nodeID)) _bNodes.Add(nodeID, (RdfUri)RdfUri.NewBlankNode().Value);
                val = _bNodes[nodeID];
                return true;
            }
            else if (GetSpecificChar('['))
            {
                GetWhiteSpace();
                // "[]" yields a fresh anonymous node with no triples of its own.
                if (GetSpecificChar(']'))
                {
                    val = RdfUri.NewBlankNode();
                    return true;
                }
                else
                {
                    val = RdfUri.NewBlankNode();
                    // The new node becomes the subject of the bracketed list, and those triples
                    // are emitted before the enclosing triple that references it.
                    if (!GetPredicateObjectList(val)) throw new RdfReaderException("Predicate/Object list expected.", _buffer.Line, _buffer.Offset);
                    GetWhiteSpace();
                    if (!GetSpecificChar(']')) throw new RdfReaderException("']' expected.", _buffer.Line, _buffer.Offset);
                    return true;
                }
            }
            return GetCollection(out val);
        }

        private bool GetCollection(out RdfUri node)
        {
            node = null;
            if (_buffer.PeekChar() != '(') return false;

            GetSpecificChar('(');
            
            if (!GetItemList(out node))
            {
                // "()" yields rdf:nil and emits no triples.
                node = new RdfUri("http://www.w3.org/1999/02/22-rdf-syntax-ns#nil", false);
            }
            GetWhiteSpace();
            if (!GetSpecificChar(')')) throw new RdfReaderException("')' expected.", _buffer.Line, _buffer.Offset);

            return true;
        }

        private bool GetItemList(out RdfUri list)
        {
            list = null;
            RdfValue obj;
            if (!GetObject(out obj)) return false;
            List<RdfValue> nodes = new List<RdfValue>();
            nodes.Add(obj);
            while (GetObject(out obj)) nodes.Add(obj);
            list = RdfUri.NewBlankNode();
            RdfUri blank = list;
            // Builds an rdf:first/rdf:rest chain whose last rest is rdf:nil. For "(x y)" it emits
            // b1 first x, b1 rest b2, b2 first y, b2 rest nil, and returns b1 as the collection
            // node.
            for (int i = 0; i < nodes.Count; i++)
            {
                RdfUri newBlank = i != nodes.Count - 1 ? (RdfUri)RdfUri.NewBlankNode() : new RdfUri("http://www.w3.org/1999/02/22-rdf-syntax-ns#nil", false);
                EmitTriple(blank, (RdfUri)"http://www.w3.org/1999/02/22-rdf-syntax-ns#first", nodes[i]);
                EmitTriple(blank, (RdfUri)"http://www.w3.org/1999/02/22-rdf-syntax-ns#rest", newBlank);
                blank = newBlank;
            }
            return true;
        }

        private bool GetNodeID(out string nodeID)
        {
            StringBuilder nodeIDBuilder = new StringBuilder();
            if (_buffer.Peek() == '_')
            {
                // '_' not followed by ':' returns false without consuming anything, because
                // GetSpecificChars checks before reading.
                if (GetSpecificChars("_:"))
                {
                    nodeIDBuilder.Append("_:");
                }
                else
                {
                    nodeID = null;
                    return false;
                }
                string name;
                if (GetName(out name))
                {
                    nodeIDBuilder.Append(name);
                }
                else
                {
                    nodeID = null;
                    return false;
                }
            }
            else
            {
                nodeID = null;
                return false;
            }

            nodeID = nodeIDBuilder.ToString();
            return true;
        }

        private bool GetComment()
        {
            // Reads up to but not including CR or LF. Each buffered line ends in "\r\n", so a
            // comment always stops before end of input.
            if (_buffer.PeekChar() != '#') return false;
            GetSpecificChar('#');

            while (Regex.Match(_buffer.PeekChar().ToString(), @"[^\x0A\x0D]").Success) _buffer.Read();
            return true;
        }

        private bool GetWhiteSpace()
        {
            char c = _buffer.PeekChar();
            // Returns false without consuming anything when the next character is neither
            // whitespace nor the start of a comment. GetComment here consumes a leading comment
            // itself.
            if (!Regex.Match(c.ToString(), @"[\x09\x0A\x0D\x20]").Success && !GetComment()) return false;
            bool whiteSpace = false;
            // Alternates whitespace characters and comments until something else appears. Comments
            // are consumed inside the condition and whitespace in the body, then the next
            // character is re-peeked.
            while (!_buffer.EndOfBuffer && ((whiteSpace = Regex.Match(c.ToString(), @"[\x09\x0A\x0D\x20]").Success) || GetComment()))
            {
                if (whiteSpace) _buffer.Read();
                c = _buffer.PeekChar();
            }
            return true;
        }
        #endregion
    }
}
