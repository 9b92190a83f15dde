namespace DaldaLor.ContextPlatform.Helpers
{
    public enum ClipboardAction
    {
        Copy,
        Cut
    }
}
