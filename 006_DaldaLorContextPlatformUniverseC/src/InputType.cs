namespace DaldaLor.ContextPlatform.Universe.Controls
{
    /// <summary>
    /// The input that made a gesture.
    /// </summary>
    public enum InputType
    {
        Mouse,
        Touch
    }
}
