// Stands for Microsoft.SqlServer.Types.SqlGeometryBuilder: builds a SqlGeometry from BeginGeometry/BeginFigure/
// AddLine/EndFigure/EndGeometry calls. Figures are the rings of a polygon or the parts of a point or linestring;
// geometries begun inside another become its members (multi types and collections).
using System;
using System.Collections.Generic;
using NetTopologySuite.Geometries;

namespace Microsoft.SqlServer.Types
{
    public class SqlGeometryBuilder
    {
        private class Pending
        {
            public OpenGisGeometryType Type;
            public readonly List<Coordinate[]> Figures = new List<Coordinate[]>();
            public readonly List<Geometry> Members = new List<Geometry>();
        }

        private static readonly GeometryFactory Factory = new GeometryFactory();
        private readonly Stack<Pending> m_open = new Stack<Pending>();
        private List<Coordinate> m_figure;
        private int m_srid;
        private SqlGeometry m_constructed;

        public SqlGeometry ConstructedGeometry
        {
            get
            {
                if (m_constructed == null)
                    throw new FormatException("The geometry has not been completed.");
                return m_constructed;
            }
        }

        public void SetSrid(int srid)
        {
            m_srid = srid;
        }

        /// <summary>
        /// No call order is checked, and BeginGeometry does not require SetSrid first, so the SRID
        /// stays 0 when SetSrid is not called; Microsoft's SqlGeometryBuilder throws a
        /// FormatException when SetSrid has not come first.
        /// </summary>
        public void BeginGeometry(OpenGisGeometryType type)
        {
            m_open.Push(new Pending { Type = type });
        }

        public void BeginFigure(double x, double y)
        {
            m_figure = new List<Coordinate> { new Coordinate(x, y) };
        }

        /// <summary>
        /// AddLine before BeginFigure fails here with a NullReferenceException on the missing
        /// figure, where Microsoft's builder throws a FormatException for the wrong call order.
        /// </summary>
        public void AddLine(double x, double y)
        {
            m_figure.Add(new Coordinate(x, y));
        }

        public void EndFigure()
        {
            m_open.Peek().Figures.Add(m_figure.ToArray());
            m_figure = null;
        }

        public void EndGeometry()
        {
            Pending done = m_open.Pop();
            Geometry shape = Build(done);
            if (m_open.Count > 0)
                m_open.Peek().Members.Add(shape);
            else
                m_constructed = new SqlGeometry(shape, m_srid);
        }

        private static Geometry Build(Pending p)
        {
            switch (p.Type)
            {
                case OpenGisGeometryType.Point:
                    return p.Figures.Count == 0 ? Factory.CreatePoint() : Factory.CreatePoint(p.Figures[0][0]);
                case OpenGisGeometryType.LineString:
                    return p.Figures.Count == 0 ? Factory.CreateLineString() : Factory.CreateLineString(p.Figures[0]);
                case OpenGisGeometryType.Polygon:
                    if (p.Figures.Count == 0)
                        return Factory.CreatePolygon();
                    var holes = new LinearRing[p.Figures.Count - 1];
                    for (int i = 1; i < p.Figures.Count; i++)
                        holes[i - 1] = Factory.CreateLinearRing(p.Figures[i]);
                    return Factory.CreatePolygon(Factory.CreateLinearRing(p.Figures[0]), holes);
                case OpenGisGeometryType.MultiPoint:
                    return Factory.CreateMultiPoint(p.Members.ConvertAll(g => (Point)g).ToArray());
                case OpenGisGeometryType.MultiLineString:
                    return Factory.CreateMultiLineString(p.Members.ConvertAll(g => (LineString)g).ToArray());
                case OpenGisGeometryType.MultiPolygon:
                    return Factory.CreateMultiPolygon(p.Members.ConvertAll(g => (Polygon)g).ToArray());
                default:
                    return Factory.CreateGeometryCollection(p.Members.ToArray());
            }
        }
    }
}
