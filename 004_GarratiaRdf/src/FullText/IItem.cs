using System;

namespace Garratia.Rdf.FullText
{
    public enum FullTextTokenType
    {
        BeginSet,
        EndSet,
        Pattern
    }

    public enum FullTextPatternOption
    {
        ExactMatch = 1,
        PrefixMatch = 2
    }

    public enum FullTextSetOption
    {
        IsOneOf = 1,
        IsNotOneOf = 2
    }

    /// <summary>
    /// Common stemming interface.  This is now intentionally simple, in order to
    /// enable more sophisticatd stemmers (e.g., regex-based and contextual stemmers)
    /// to be developed in the future.
    /// </summary>
    public interface StemmerInterface
    {
        /// <summary>
        /// Get the stemmed version of a word.
        /// </summary>
        /// <param name="s">input word</param>
        /// <returns>output word</returns>
        String stemTerm(String s);
    }
}
