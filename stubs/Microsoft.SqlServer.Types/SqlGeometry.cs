// Stands for Microsoft.SqlServer.Types.SqlGeometry (SQL Server's planar geometry type): the members the Context
// Platform calls, worked out by NetTopologySuite. Text in and out is WKT; indexes are 1-based as in the OGC methods.
using System;
using System.Data.SqlTypes;
using NetTopologySuite.Geometries;
using NetTopologySuite.Geometries.Utilities;
using NetTopologySuite.Operation.Distance;
using NetTopologySuite.IO;

namespace Microsoft.SqlServer.Types
{
    public class SqlGeometry : INullable
    {
        private static readonly GeometryFactory Factory = new GeometryFactory();

        internal readonly Geometry Shape;

        /// <summary>
        /// A null geometry, as SQL Server's default constructor gives.
        /// </summary>
        public SqlGeometry()
        {
        }

        internal SqlGeometry(Geometry shape, int srid)
        {
            Shape = shape;
            if (shape != null)
                shape.SRID = srid;
        }

        public static SqlGeometry Null
        {
            get { return new SqlGeometry(); }
        }

        public bool IsNull
        {
            get { return Shape == null; }
        }

        public SqlInt32 STSrid
        {
            get { return IsNull ? SqlInt32.Null : new SqlInt32(Shape.SRID); }
        }

        #region Text

        public static SqlGeometry Parse(SqlString s)
        {
            if (s.IsNull)
                return Null;
            return STGeomFromText(new SqlChars(s), 0);
        }

        public static SqlGeometry STGeomFromText(SqlChars geometryTaggedText, int srid)
        {
            var reader = new WKTReader(Factory.GeometryServices);
            return new SqlGeometry(reader.Read(new string(geometryTaggedText.Value)), srid);
        }

        public static SqlGeometry STPolyFromText(SqlChars polygonTaggedText, int srid)
        {
            SqlGeometry geometry = STGeomFromText(polygonTaggedText, srid);
            if (!(geometry.Shape is Polygon))
                throw new FormatException("The well-known text is not a polygon: " + geometry.Shape.GeometryType);
            return geometry;
        }

        public SqlChars STAsText()
        {
            return IsNull ? SqlChars.Null : new SqlChars(ToString());
        }

        public override string ToString()
        {
            return IsNull ? "Null" : new WKTWriter().Write(Shape);
        }

        #endregion

        #region Structure

        public SqlString STGeometryType()
        {
            return IsNull ? SqlString.Null : new SqlString(Shape.GeometryType);
        }

        public SqlDouble STX
        {
            get { return Shape is Point p ? new SqlDouble(p.X) : SqlDouble.Null; }
        }

        public SqlDouble STY
        {
            get { return Shape is Point p ? new SqlDouble(p.Y) : SqlDouble.Null; }
        }

        public SqlInt32 STNumPoints()
        {
            return IsNull ? SqlInt32.Null : new SqlInt32(Shape.NumPoints);
        }

        public SqlGeometry STPointN(int n)
        {
            Coordinate[] coordinates = Shape.Coordinates;
            if (n < 1 || n > coordinates.Length)
                return Null;
            return Wrap(Factory.CreatePoint(coordinates[n - 1]));
        }

        public SqlGeometry STExteriorRing()
        {
            return Shape is Polygon p ? Wrap(Factory.CreateLineString(p.ExteriorRing.Coordinates)) : Null;
        }

        public SqlInt32 STNumInteriorRing()
        {
            return Shape is Polygon p ? new SqlInt32(p.NumInteriorRings) : SqlInt32.Null;
        }

        public SqlGeometry STInteriorRingN(int n)
        {
            if (!(Shape is Polygon p) || n < 1 || n > p.NumInteriorRings)
                return Null;
            return Wrap(Factory.CreateLineString(p.GetInteriorRingN(n - 1).Coordinates));
        }

        public SqlInt32 STNumGeometries()
        {
            return IsNull ? SqlInt32.Null : new SqlInt32(Shape.NumGeometries);
        }

        public SqlGeometry STGeometryN(int n)
        {
            if (IsNull || n < 1 || n > Shape.NumGeometries)
                return Null;
            return Wrap(Shape.GetGeometryN(n - 1));
        }

        #endregion

        #region Operations

        public SqlBoolean STIsValid()
        {
            return IsNull ? SqlBoolean.Null : new SqlBoolean(Shape.IsValid);
        }

        public SqlGeometry MakeValid()
        {
            if (IsNull || Shape.IsValid)
                return this;
            return Wrap(GeometryFixer.Fix(Shape));
        }

        /// <summary>
        /// Any shape gets a centroid here, while SQL Server's STCentroid gives Null unless the
        /// instance is a Polygon or MultiPolygon.
        /// </summary>
        public SqlGeometry STCentroid()
        {
            return IsNull ? Null : Wrap(Shape.Centroid);
        }

        /// <summary>
        /// SRIDs are not compared here: SQL Server's STDistance gives Null when the two SRIDs
        /// differ, while this stub measures between any two shapes.
        /// </summary>
        public SqlDouble STDistance(SqlGeometry other)
        {
            if (IsNull || other == null || other.IsNull)
                return SqlDouble.Null;
            return new SqlDouble(Shape.Distance(other.Shape));
        }

        public SqlGeometry STBuffer(double distance)
        {
            return IsNull ? Null : Wrap(Shape.Buffer(distance));
        }

        /// <summary>
        /// As in STDistance, differing SRIDs are not checked here, while SQL Server gives Null for
        /// them.
        /// </summary>
        public SqlGeometry STIntersection(SqlGeometry other)
        {
            if (IsNull || other == null || other.IsNull)
                return Null;
            return Wrap(Shape.Intersection(other.Shape));
        }

        public SqlGeometry ShortestLineTo(SqlGeometry other)
        {
            if (IsNull || other == null || other.IsNull)
                return Null;
            return Wrap(Factory.CreateLineString(DistanceOp.NearestPoints(Shape, other.Shape)));
        }

        public SqlGeometry STEndPoint()
        {
            return IsNull || Shape.IsEmpty ? Null : Wrap(Factory.CreatePoint(Shape.Coordinates[Shape.NumPoints - 1]));
        }

        #endregion

        private SqlGeometry Wrap(Geometry shape)
        {
            return new SqlGeometry(shape, Shape.SRID);
        }
    }
}
