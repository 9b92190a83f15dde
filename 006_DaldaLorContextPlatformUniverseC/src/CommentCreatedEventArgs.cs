/*
 * Event argument holding a single comment string, CommentText, which stays null until set.
 */
using System;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    public class CommentCreatedEventArgs : EventArgs
    {
        private string m_commentText;

        public string CommentText
        {
            get { return m_commentText; }
            set { m_commentText = value; }
        }
    }
}
