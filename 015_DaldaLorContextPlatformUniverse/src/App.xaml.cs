using System.Windows;

namespace DaldaLor.ContextPlatform.Universe
{
    /// <summary>
    /// The Universe desktop client. Its start creates the ShellWindow, which connects to the ContextProcessorService
    /// named in App.config, loads the latest view and the timeline of views, and then shows itself.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.MainWindow = new ShellWindow();
        }
    }
}
