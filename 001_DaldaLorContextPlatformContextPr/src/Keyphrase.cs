/*
 * Holds one phrase and its numeric rank as a plain mutable pair.
 */
namespace DaldaLor.ContextPlatform.ContextProcessorService {
    #region System Namespaces
    #endregion

    public class Keyphrase {
        #region Class Variables

        string
            m_phrase;

        /// <summary>
        /// No range is enforced; any double, including NaN, is accepted.
        /// </summary>
        double
            m_Rank;

        #endregion

        #region Class Properties
        public string Phrase {
            get { return m_phrase; }
            set { m_phrase = value; }
        }

        public double Rank {
            get { return m_Rank; }
            set { m_Rank = value; }
        }

        #endregion
    }
}
