/*
 * Names two clipboard operations, each also reachable by an alias.
 */
namespace DaldaLor.ContextPlatform.Helpers
{
    public enum ClipboardAction
    {
        Copy,
        Cut,
        /// <summary>
        /// Aliases share their values, so CopiedItems equals Copy in comparisons.
        /// </summary>
        CopiedItems = Copy,
        CutItems = Cut
    }
}
