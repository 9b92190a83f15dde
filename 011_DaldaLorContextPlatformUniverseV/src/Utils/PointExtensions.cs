using System;
using System.Windows;

namespace DaldaLor.ContextPlatform.Universe.Utils
{
    /// <summary>
    /// Extensions of System.Windows.Point used by the visualizations.
    /// </summary>
    public static class PointExtensions
    {
        /// <summary>
        /// The straight-line distance between two points.
        /// </summary>
        public static double Distance(this Point point, Point other)
        {
            return (point - other).Length;
        }
    }
}
