using System.Windows;

namespace DaldaLor.ContextPlatform.Universe
{
    /// <summary>
    /// The program's main window (the ShellWindow) as the screen capture and the highlights see it.
    /// </summary>
    public static class MainWindow
    {
        private static readonly HighlightsSwitch s_showInformationEntityHighlights = new HighlightsSwitch();

        /// <summary>
        /// Whether the main window stays on top of the other windows.
        /// </summary>
        public static bool OnTop
        {
            get { return Application.Current.MainWindow != null && Application.Current.MainWindow.Topmost; }
        }

        /// <summary>
        /// Whether the entities found by a highlight are shown.
        /// </summary>
        public static HighlightsSwitch ShowInformationEntityHighlights
        {
            get { return s_showInformationEntityHighlights; }
        }

        public static void ToggleOnTopState()
        {
            if (Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.Topmost = !Application.Current.MainWindow.Topmost;
            }
        }

        public static void RestoreMainWindowForeground()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (Application.Current.MainWindow != null)
                {
                    Application.Current.MainWindow.Activate();
                }
            });
        }

        public class HighlightsSwitch
        {
            private bool? m_isChecked = true;

            public bool? IsChecked
            {
                get { return m_isChecked; }
                set { m_isChecked = value; }
            }
        }
    }

    /// <summary>
    /// The files the program itself writes (e.g. screen captures), which a watcher of the file system must not take
    /// for the user's.
    /// </summary>
    public class FileSystemDataOpsShellWatcher
    {
        private readonly System.Collections.Generic.List<string> m_internalFiles = new System.Collections.Generic.List<string>();

        public System.Collections.Generic.List<string> InternalFiles
        {
            get { return m_internalFiles; }
        }
    }
}
