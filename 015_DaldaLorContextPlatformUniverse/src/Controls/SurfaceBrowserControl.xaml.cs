using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// A web browser over the workspace, showing the web page of a thing.
    /// </summary>
    public partial class SurfaceBrowserControl : UserControl
    {
        public static readonly DependencyProperty AddressProperty =
            DependencyProperty.Register("Address", typeof(string), typeof(SurfaceBrowserControl), new PropertyMetadata(string.Empty));

        public SurfaceBrowserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The address of the page shown.
        /// </summary>
        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        /// <summary>
        /// Navigates to an address; a page that cannot be opened leaves the browser where it was.
        /// </summary>
        public void SafeNavigate(Uri uri)
        {
            try
            {
                this.webBrowser.Navigate(uri);
                this.Address = uri.ToString();
            }
            catch (Exception ex)
            {
                Debug.WriteLine("The browser could not open " + uri + ": " + ex.Message);
            }
        }
    }
}
