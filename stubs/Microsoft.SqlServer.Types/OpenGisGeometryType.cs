// Stands for Microsoft.SqlServer.Types.OpenGisGeometryType: the OGC geometry kinds a SqlGeometryBuilder is asked to build.
namespace Microsoft.SqlServer.Types
{
    public enum OpenGisGeometryType
    {
        Point = 1,
        LineString = 2,
        Polygon = 3,
        MultiPoint = 4,
        MultiLineString = 5,
        MultiPolygon = 6,
        GeometryCollection = 7
    }
}
