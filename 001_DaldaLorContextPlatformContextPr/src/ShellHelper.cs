using System;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    internal static class ShellHelper
    {
        /// <summary>
        /// The name of the user the service runs as, shown as a new persona's display name.
        /// </summary>
        internal static string GetUserDisplayName()
        {
            return Environment.UserName;
        }
    }
}
