/*
 * A window that asks whether to keep an incoming task. Each button sets DialogResult and then
 * closes the window, so ShowDialog returns true for Remember and false for Forget.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;

namespace DaldaLor.ContextPlatform.Universe.Controls {
    /// <summary>
    /// Interaction logic for IncomingTaskDialog.xaml
    /// </summary>
    public partial class IncomingTaskDialog : System.Windows.Window {
        public IncomingTaskDialog() {
            InitializeComponent();
        }

        #region Event Handlers
        /// <summary>
        /// Setting DialogResult only works when the window was opened with ShowDialog.
        /// </summary>
        private void surfaceButtonRemember_Click(object sender, RoutedEventArgs e) {
            this.DialogResult = true;
            this.Close();
        }
        private void surfaceButtonForget_Click(object sender, RoutedEventArgs e) {
            this.DialogResult = false;
            this.Close();
        }

        #endregion
    }
}
