/*
 * Capitalizes words: it lowers the whole input, then upper-cases the first character and every
 * character that follows white space.
 */
using DaldaLor.ContextPlatform.Ontology;
using System;
using System.Linq;
using System.Text;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    public static class Helpers
    {
        public static string ToTitleCase(string UpperCase)
        {
            string lowerCase = UpperCase.ToLower();
            if (lowerCase.Length == 0) return lowerCase;

            StringBuilder sb = new StringBuilder(lowerCase[0].ToString().ToUpper());
            for (int i = 1; i < lowerCase.Length; i++)
            {
                // Example: "HELLO wORLD" gives "Hello World". A null input throws at ToLower.
                sb.Append(char.IsWhiteSpace(lowerCase, i - 1) ? lowerCase[i].ToString().ToUpper() : lowerCase[i].ToString().ToLower());
            }

            return sb.ToString();
        }
    }
}
