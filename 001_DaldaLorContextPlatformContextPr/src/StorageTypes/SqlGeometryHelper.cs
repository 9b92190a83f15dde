/*
 * Copies a SQL Server geometry's vertices, in order, into a WPF point array made of their X and Y
 * values.
 */
using System.Windows;
using Microsoft.SqlServer.Types;

namespace DaldaLor.ContextPlatform.ContextProcessorService.StorageTypes
{
    public static class SqlGeometryHelper
    {
        public static Point[] GetPointsFromSqlGeometry(this SqlGeometry sqlGeometry)
        {
            Point[] result = new Point[(int)sqlGeometry.STNumPoints()];
            
            for (int i = 0; i < sqlGeometry.STNumPoints(); i++)
            {
                // STPointN counts from 1, so array slot i takes point i + 1.
                SqlGeometry current = sqlGeometry.STPointN(i + 1);
                result[i] = new Point((double)current.STX, (double)current.STY);
            }

            return result;
        }
    }
}
