/*
 * Each property reads or replaces only its own backing field, so the three parts change
 * independently, with no checks or defaults.
 */
using System;

namespace DaldaLor.ContextPlatform.ContextProcessorService.Rules
{
    /// <summary>
    /// Represents a textual subject / object / predicate triple.
    /// </summary>
    public class TextTriple
    {
        /// <summary>
        /// All three fields start as null until assigned, so code reading a triple must handle a
        /// missing subject, object or predicate.
        /// </summary>
        private string subject;
        private string objekt;
        private string predicate;

        /// <summary>
        /// Gets or Sets the subject of the textual triple
        /// </summary>
        public string Subject
        {
            get { return subject; }
            // The value is stored exactly as given, including null or empty text, with no trimming
            // or validation.
            set { subject = value; }
        }

        /// <summary>
        /// Gets or Sets the object of the textual triple
        /// </summary>
        public string Object
        {
            get { return objekt; }
            set { objekt = value; }
        }

        /// <summary>
        /// Gets or Sets the predicate of the textual triple
        /// </summary>
        public string Predicate
        {
            get { return predicate; }
            set { predicate = value; }
        }
    }
}
