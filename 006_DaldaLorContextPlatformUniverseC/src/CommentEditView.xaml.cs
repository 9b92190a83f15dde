/*
 * Turns a typed line into a CommentCreated event: Return in a non-empty text box hands its text to
 * any subscribers in a CommentCreatedEventArgs, then empties the box.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// Interaction logic for CommentEditView.xaml
    /// </summary>
    public partial class CommentEditView : System.Windows.Controls.UserControl
    {
        public delegate void CommentCreationEventHandler(object sender, CommentCreatedEventArgs e);
        public event CommentCreationEventHandler CommentCreated;

        public CommentEditView()
        {
            InitializeComponent();
        }

        private void textBoxCommentText_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Other keys pass through as normal typing.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // A blank box ignores Return, so nothing is raised and nothing is cleared.
                if (this.textBoxCommentText.Text.Length > 0)
                {
                    String commentTxt = this.textBoxCommentText.Text;
                    if (this.CommentCreated != null)
                    {
                        CommentCreatedEventArgs args = new CommentCreatedEventArgs();
                        args.CommentText = commentTxt;
                        this.CommentCreated(this, args);
                    }
                    // The box is cleared even when nothing subscribed, so the text is then
                    // discarded.
                    this.textBoxCommentText.Text = "";
                }
            }

        }
    }
}
