/*
 * WPF geometry helpers. GetCenter returns a Rect's center; for example, X=10 with Width=20 gives a
 * center X of 20. ToPoint turns a Vector into a Point.
 */
using System.Windows;

namespace DaldaLor.ContextPlatform.Universe.Utils
{
    public static class GeometryExtensions
    {
        public static Point GetCenter(this Rect rect)
        {
            return new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }

        public static Point ToPoint(this Vector vector)
        {
            return new Point(vector.X, vector.Y);
        }
    }
}
