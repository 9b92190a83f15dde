/*
 * User control that shows a Comment's Text in a text block. When its DataContext becomes a
 * Comment, the control keeps that object and copies its text once rather than binding to it.
 */
using System.Windows;
using System.Windows.Controls;
using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// Interaction logic for CommentView.xaml
    /// </summary>
    public partial class CommentView : UserControl
    {
        public Comment Comment
        {
            get { return m_comment; }
            set { m_comment = value; }
        }
        private Comment m_comment = new Comment();

		public CommentView()
		{
			// Required to initialize variables
			this.InitializeComponent();

            DataContextChanged += new DependencyPropertyChangedEventHandler(CommentView_DataContextChanged);
		}

        private void CommentView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The exact type check means null, any other type, or a subclass of Comment leaves the
            // previous comment and text in place.
            if (DataContext != null && DataContext.GetType() == typeof(Comment))
            {
                m_comment = DataContext as Comment;
                textBlockCommentText.Text = m_comment.Text;
            }
        }
    }
}
