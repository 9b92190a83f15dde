/*
 * Shows the comments of one information entity: InitializeWindow, called after construction,
 * fetches them through CommentHelper using the given ContextProcessor and fills the list box with
 * one CommentView per comment, each bound through its DataContext, then an entry box. A comment
 * typed into an entry box is saved through CommentHelper and shown above the box.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Surface.Presentation.Controls;
using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// Interaction logic for CommentsWindow.xaml
    /// </summary>
    public partial class CommentsWindow : Window
    {
        ContextProcessor m_ctx;
        InformationEntity m_entity;
        List<Comment> m_comments;

        public CommentsWindow()
        {
            InitializeComponent();
            this.commentEditor.CommentCreated += commentEditView_CommentCreated;
        }

        public void InitializeWindow(ContextProcessor ctxProcessor, InformationEntity entity)
        {
            this.m_ctx = ctxProcessor;
            this.m_entity = entity;
            this.m_comments = CommentHelper.GetComments(this.m_entity, this.m_ctx);

            // populate the list box
            this.surfaceListBoxComments.Items.Clear();
            // The list was just cleared, so a repeat call rebuilds it rather than adding copies.
            foreach (Comment comment in this.m_comments)
            {
                CommentView commentControl = new CommentView();
                commentControl.DataContext = comment;
                this.surfaceListBoxComments.Items.Add(commentControl);
            }

            // add the comment edit box
            CommentEditView commentEditView = new CommentEditView();
            commentEditView.CommentCreated += commentEditView_CommentCreated;
            // Added after the loop so the entry box is always the last item, even when there are
            // no comments.
            this.surfaceListBoxComments.Items.Add(commentEditView);
        }

        private void commentEditView_CommentCreated(object sender, CommentCreatedEventArgs e)
        {
            Comment comment;
            if (CommentHelper.SaveComment(this.m_entity, e.CommentText, this.m_ctx, out comment))
            {
                // the new comment goes just above the entry box
                CommentView commentControl = new CommentView();
                commentControl.DataContext = comment;
                this.surfaceListBoxComments.Items.Insert(this.surfaceListBoxComments.Items.Count - 1, commentControl);
                this.m_comments.Add(comment);
            }
        }
    }
}
