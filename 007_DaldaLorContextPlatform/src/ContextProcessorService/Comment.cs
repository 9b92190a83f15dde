/*
 * Keeps a comment's text and two Guid links in mutable properties, each backed by a private field
 * and read or written with no checks or side effects.
 */
using System;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    public class Comment
    {
        /// <summary>
        /// Stays null until Text is assigned, and the setter stores null or empty strings
        /// unchanged.
        /// </summary>
        private string _Text;
        private Guid _InformationEntityId;
        private Guid _TripleId;

        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                _Text = value;
            }
        }

        public Guid InformationEntityId
        {
            get
            {
                return _InformationEntityId;
            }
            set
            {
                _InformationEntityId = value;
            }
        }

        public Guid TripleId
        {
            get
            {
                return _TripleId;
            }
            set
            {
                _TripleId = value;
            }
        }
    }
}
