/*
 * Converts SQL Server spatial geometry into drawable WPF geometry. AsWpfGeometry switches on the
 * lowercased type name: a point becomes a small X, a polygon gives one figure per ring, a
 * linestring gives one figure, and multi-part types and collections recurse into a GeometryGroup.
 * LineStringToWpfGeometry builds each figure from the vertices, and AsPath wraps the result in a
 * Path shape. Any other type name gives an empty geometry.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

using Microsoft.SqlServer.Types;

namespace DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes
{
    public static class SqlGeometryExtensions
    {
        /// <summary>
        /// Creates a WPF geometry based on the provided geometry.
        /// </summary>
        /// <param name="sqlGeometry"></param>
        /// <returns></returns>
        public static Geometry AsWpfGeometry(this SqlGeometry sqlGeometry)
        {
            PathGeometry pathGeo = new PathGeometry();
            PathFigure pthFigure;
            LineSegment lineSeg;

            switch (sqlGeometry.STGeometryType().Value.ToLower())
            {
                case "point":
                    {
                        // Create two PathFigures that form an X

                        // \   PathFigure 1
                        pthFigure = new PathFigure();
                        // The X reaches 0.1 units out from the point on each axis, so a point at
                        // (5, 3) draws (4.9, 2.9) to (5.1, 3.1) and (4.9, 3.1) to (5.1, 2.9).
                        pthFigure.StartPoint = new Point(sqlGeometry.STX.Value - .1, sqlGeometry.STY.Value - .1);

                        lineSeg = new LineSegment(
                            new Point(sqlGeometry.STX.Value + .1, sqlGeometry.STY.Value + .1), true);
                        pthFigure.Segments.Add(lineSeg);

                        pathGeo.Figures.Add(pthFigure);

                        // /   PathFigure 2
                        pthFigure = new PathFigure();
                        pthFigure.StartPoint = new Point(sqlGeometry.STX.Value - .1, sqlGeometry.STY.Value + .1);

                        lineSeg = new LineSegment(
                            new Point(sqlGeometry.STX.Value + .1, sqlGeometry.STY.Value - .1), true);
                        pthFigure.Segments.Add(lineSeg);
                        
                        pathGeo.Figures.Add(pthFigure);

                        return pathGeo;
                    }
                case "polygon":
                    {
                        // The exterior ring comes first, then the interior rings numbered from 1,
                        // each as its own figure in the same PathGeometry.
                        pathGeo.Figures.Add(LineStringToWpfGeometry(sqlGeometry.STExteriorRing()));

                        for (int i = 1; i <= sqlGeometry.STNumInteriorRing(); i++)
                        {
                            pathGeo.Figures.Add(LineStringToWpfGeometry(sqlGeometry.STInteriorRingN(i)));
                        }

                        return pathGeo;
                    }
                case "linestring":
                    {
                        pathGeo.Figures.Add(LineStringToWpfGeometry(sqlGeometry));
                        return pathGeo;
                    }
                case "multipoint":
                case "multilinestring":
                case "multipolygon":
                case "geometrycollection":
                    {
                        // Members are numbered from 1 and each one goes back through this method,
                        // so nested collections become nested groups.
                        GeometryGroup geometryGroup = new GeometryGroup();
                        for (int i = 1; i <= sqlGeometry.STNumGeometries(); i++)
                        {
                            geometryGroup.Children.Add(AsWpfGeometry(sqlGeometry.STGeometryN(i)));
                        }
                        return geometryGroup;
                    }
                default:
                    {
                        return Geometry.Empty;
                    }
            }
        }

        /// <summary>
        /// The Path gets only its Data, so the caller must set a stroke or fill before anything
        /// shows.
        /// </summary>
        public static Path AsPath(this SqlGeometry sqlGeometry)
        {
            return new Path() { Data = AsWpfGeometry(sqlGeometry) };
        }

        private static PathFigure LineStringToWpfGeometry(SqlGeometry sqlGeometry)
        {
            PathFigure pthFigure = new PathFigure();
            // The figure starts at the first vertex, and the loop then adds a segment to every
            // vertex, the first included, so points A, B, C give start A and segments to A, B and
            // C. The figure is never marked closed.
            pthFigure.StartPoint = new Point((double)sqlGeometry.STPointN(1).STX, (double)sqlGeometry.STPointN(1).STY);
            LineSegment lineSeg;

            for (int i = 1; i <= sqlGeometry.STNumPoints(); i++)
            {
                lineSeg = new LineSegment();
                lineSeg.Point = new Point((double)sqlGeometry.STPointN(i).STX, (double)sqlGeometry.STPointN(i).STY);
                pthFigure.Segments.Add(lineSeg);
            }
            return pthFigure;
        }
    }
}
