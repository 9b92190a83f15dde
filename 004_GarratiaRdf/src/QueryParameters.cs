/*
 * Holds named query parameter values, parsed from text in which each entry is a parameter token,
 * an equals sign and a literal or URI. ToString writes them back in an @name=value form.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Wintellect.PowerCollections;

namespace Garratia.Rdf
{
    public class QueryParameters : Dictionary<string, RdfValue>
    {
        public QueryParameters()
        {
        }

        public QueryParameters(string paramExpression)
        {
            Parse(paramExpression);
        }

        /// <summary>
        /// Returns false at the first malformed entry and leaves the entries read before it in
        /// place. A name given twice makes Add throw ArgumentException.
        /// </summary>
        public bool Parse(string paramExpression)
        {
            Clear();
            Garratia.Sparql.SparqlTokenizer tokenizer = new Garratia.Sparql.SparqlTokenizer();
            tokenizer.Init(paramExpression);

            Garratia.Sparql.Token token;

            // the string should be a sequence of (parameter assignment)* 
            while ((token = tokenizer.GetToken()) != null) 
            {
                // it starts with a parameter
                if (token.Type != Garratia.Sparql.TokenType.Parameter)
                    return false;

                string varName = token.Value;

                // follows a "="
                if (tokenizer.GetChars("=") == null)
                    return false;

                // term follows
                if ((token = tokenizer.GetToken()) == null)
                    return false;

                RdfValue value = null;
                // Only literals and URIs are accepted; any other token type leaves value null and
                // fails the parse.
                if (token.Type == Garratia.Sparql.TokenType.Literal)
                    value = RdfValue.Parse(token.Value);
                else if (token.Type == Garratia.Sparql.TokenType.Uri)
                    value = new RdfUri(token.Value);

                if (value == null)
                    return false;

                this.Add(varName, value);
            }

            return true;
        }

        public override string ToString()
        {
            string ret = "";
            string s = "";
            foreach (string key in this.Keys)
            {
                if (this[key] != null)
                {
                    ret += string.Format("{2}@{0}={1}", key, this[key].ToString(), s);
                    s = " ";
                }
            }
            return ret;
        }

    }
}
