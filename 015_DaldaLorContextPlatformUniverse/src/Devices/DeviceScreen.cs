namespace DaldaLor.ContextPlatform.Universe.Devices.Screen
{
    /// <summary>
    /// The screen the workspace is shown on.
    /// </summary>
    public class DeviceScreen
    {
        public DeviceScreen(double width, double height)
        {
            this.Width = width;
            this.Height = height;
        }

        public double Width { get; private set; }

        public double Height { get; private set; }
    }
}
