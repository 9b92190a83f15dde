/*
 * Extension method that copies each vertex of a spatial geometry, in order, into an array of WPF
 * points, keeping only the X and Y coordinates.
 */
using Microsoft.SqlServer.Types;
using System.Windows;

namespace DaldaLor.ContextPlatform.ContextProcessorService {
  public static class SqlGeometryHelper {
    public static Point[] GetPointsFromSqlGeometry(this SqlGeometry sqlGeometry) {
      var points = new Point[(int)sqlGeometry.STNumPoints()];

      for (var i = 0; i < sqlGeometry.STNumPoints(); i++) {
        // STPointN counts from 1, so array slot i receives geometry point i + 1.
        var sqlPoint = sqlGeometry.STPointN(i + 1);
        points[i] = new Point(sqlPoint.STX.Value, sqlPoint.STY.Value);
      }

      return points;
    }
  }
}
