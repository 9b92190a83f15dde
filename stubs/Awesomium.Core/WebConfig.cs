// Stands for Awesomium.Core.WebConfig and LogLevel: how the web core is set up.
namespace Awesomium.Core
{
    public enum LogLevel
    {
        None,
        Normal,
        Verbose
    }

    public class WebConfig
    {
        public static WebConfig Default
        {
            get { return new WebConfig { LogLevel = LogLevel.Normal }; }
        }

        public LogLevel LogLevel { get; set; }
    }
}
