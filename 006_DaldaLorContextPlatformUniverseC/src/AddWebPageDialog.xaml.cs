/*
 * Modal dialog that collects one line of text and hands it back through WebPageUrl. Clicking
 * create or releasing Return in the text box copies the text into WebPageUrl, sets DialogResult to
 * true and closes. Cancel sets DialogResult to false and leaves WebPageUrl as it was.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DaldaLor.ContextPlatform.ContextProcessorService;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// Interaction logic for AddWebPageDialog.xaml
    /// </summary>
    public partial class AddWebPageDialog : Window
    {
        public string WebPageUrl
        {
            get { return m_webPageUrl; }
            set { m_webPageUrl = value; }
        }
        /// <summary>
        /// Starts empty, so a cancelled dialog reports an empty string unless the caller set
        /// WebPageUrl first.
        /// </summary>
        private string m_webPageUrl = String.Empty;

        public AddWebPageDialog()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(AddWebPageDialog_Loaded);
        }

        private void AddWebPageDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Focusing on Loaded lets the user type at once without tapping the box.
            surfaceTextBoxLinkDisplayName.Focus();
        }

        private void surfaceButtonCancelCreation_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void surfaceButtonCreate_Click(object sender, RoutedEventArgs e)
        {
            Success();
        }

        private void Success()
        {
            WebPageUrl = surfaceTextBoxLinkDisplayName.Text;

            DialogResult = true;
            Close();
        }

        private void surfaceTextBoxLinkDisplayName_KeyUp_1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Success();
            }
        }
    }
}
