using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// A "Working..." sign over a panel for a while.
    /// </summary>
    public class BusyIndicator
    {
        private readonly Panel m_host;

        public BusyIndicator(Panel host)
        {
            m_host = host;
        }

        /// <summary>
        /// Shows the sign for the given milliseconds; called off the UI thread, it waits that long.
        /// </summary>
        public void Show(int milliseconds)
        {
            TextBlock sign = null;
            m_host.Dispatcher.Invoke(() =>
            {
                sign = new TextBlock() { Text = "Working...", FontSize = 24, Margin = new Thickness(20) };
                m_host.Children.Add(sign);
            });
            Thread.Sleep(milliseconds);
            m_host.Dispatcher.Invoke(() => m_host.Children.Remove(sign));
        }
    }
}
