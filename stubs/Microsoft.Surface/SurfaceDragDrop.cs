// Stands for Microsoft.Surface.Presentation.SurfaceDragDrop (Surface 2.0 SDK): the Universe names it in a using alias
// only and calls none of its members; its drags are WPF's own DragDrop.
namespace Microsoft.Surface.Presentation
{
    public static class SurfaceDragDrop
    {
    }
}
