// Stands for Microsoft.Surface.Presentation.Controls.SurfaceInkCanvas and SurfaceInkEditingMode (Surface 2.0 SDK):
// a WPF InkCanvas whose editing mode is told in the Surface enum.
using System.Windows.Controls;

namespace Microsoft.Surface.Presentation.Controls
{
    public enum SurfaceInkEditingMode
    {
        None,
        Ink,
        EraseByStroke,
        EraseByPoint,
        Select
    }

    public class SurfaceInkCanvas : InkCanvas
    {
        /// <summary>
        /// The editing mode, kept in the InkCanvas's own.
        /// </summary>
        public new SurfaceInkEditingMode EditingMode
        {
            get
            {
                switch (base.EditingMode)
                {
                    case InkCanvasEditingMode.Ink: return SurfaceInkEditingMode.Ink;
                    case InkCanvasEditingMode.EraseByStroke: return SurfaceInkEditingMode.EraseByStroke;
                    case InkCanvasEditingMode.EraseByPoint: return SurfaceInkEditingMode.EraseByPoint;
                    case InkCanvasEditingMode.Select: return SurfaceInkEditingMode.Select;
                    default: return SurfaceInkEditingMode.None;
                }
            }
            set
            {
                switch (value)
                {
                    case SurfaceInkEditingMode.Ink: base.EditingMode = InkCanvasEditingMode.Ink; break;
                    case SurfaceInkEditingMode.EraseByStroke: base.EditingMode = InkCanvasEditingMode.EraseByStroke; break;
                    case SurfaceInkEditingMode.EraseByPoint: base.EditingMode = InkCanvasEditingMode.EraseByPoint; break;
                    case SurfaceInkEditingMode.Select: base.EditingMode = InkCanvasEditingMode.Select; break;
                    default: base.EditingMode = InkCanvasEditingMode.None; break;
                }
            }
        }
    }
}
