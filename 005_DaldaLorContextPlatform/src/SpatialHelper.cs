/*
 * Finds nearest points and distances with SQL Server geometry types: the closest point on one
 * geometry to a point, a list of geometries sorted by distance from a point, and a geometry's
 * vertices as separate points.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;

namespace DaldaLor.ContextPlatform
{
    public static class SpatialHelper
    {
        public static Microsoft.SqlServer.Types.SqlGeometry ReportNearestPoint(Microsoft.SqlServer.Types.SqlGeometry point, Microsoft.SqlServer.Types.SqlGeometry geom)
        {
            var distance = point.STDistance(geom).Value;
            // Zero distance means the point already touches geom, so it is its own nearest point.
            if (distance == 0) return point;
            var shortest = point.ShortestLineTo(geom);
            // The shortest line starts at point, so its end point lies on geom.
            var inter = shortest.STEndPoint();
            return inter;
        }

        public class NearestResult
        {
            public Microsoft.SqlServer.Types.SqlGeometry Geometry { get; set; }
            public double Distance { get; set; }
        }

        public static List<NearestResult> ReportNearestPoint(Microsoft.SqlServer.Types.SqlGeometry point, List<Microsoft.SqlServer.Types.SqlGeometry> geoms)
        {
            var answer = new List<NearestResult>();
            foreach (var geom in geoms)
            {
                var result = new NearestResult();
                result.Geometry = geom;
                result.Distance = point.STDistance(geom).Value;
                answer.Add(result);
            }
            // OrderBy is a stable sort, so equal distances keep their input order.
            return answer.OrderBy(n => n.Distance).ToList();
        }

        public static List<Microsoft.SqlServer.Types.SqlGeometry> ToPoints(this Microsoft.SqlServer.Types.SqlGeometry geometry)
        {
            var answer = new List<Microsoft.SqlServer.Types.SqlGeometry>();
            // STPointN is 1-based, so a geometry with three vertices gives i = 1, 2, 3.
            for (int i = 1; i <= geometry.STNumPoints(); i++)
            {
                answer.Add(geometry.STPointN(i));
            }
            return answer;
        }
    }
}
