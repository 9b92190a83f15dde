using Microsoft.Surface.Presentation.Controls;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    public static class SurfaceListBoxExtensions
    {
        /// <summary>
        /// Scrolls the list to its last item.
        /// </summary>
        public static void ScrollToBottom(this SurfaceListBox listBox)
        {
            if (listBox.Items.Count > 0)
            {
                listBox.ScrollIntoView(listBox.Items[listBox.Items.Count - 1]);
            }
        }
    }
}
