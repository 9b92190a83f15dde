/*
 * Shows an image from a file name or address. Its Done button raises DoneButtonClicked so the host
 * can remove it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// Shows the image of a thing over the workspace until Done is pressed.
    /// </summary>
    public partial class ImageEditor : UserControl
    {
        public event EventHandler DoneButtonClicked;

        public ImageEditor()
        {
            InitializeComponent();
        }

        public void ImageOpen(string filename)
        {
            Uri uri;
            // A name that is not a URI, or an image that fails to load, leaves the previous image
            // in place.
            if (Uri.TryCreate(filename, UriKind.RelativeOrAbsolute, out uri))
            {
                try
                {
                    this.image.Source = new BitmapImage(uri);
                }
                catch (Exception)
                {
                }
            }
        }

        private void buttonDone_Click(object sender, RoutedEventArgs e)
        {
            if (DoneButtonClicked != null) DoneButtonClicked(this, EventArgs.Empty);
        }
    }
}
