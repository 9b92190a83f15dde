using System;
using System.Linq;
using System.Windows;
using System.Globalization;
using Microsoft.SqlServer.Types;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    /// <summary>
    /// ContextProcessorServiceExtensions
    /// </summary>
    public static class ContextProcessorServiceExtensions
    {
        /// <summary>
        /// Is this a valid storage rectangle?
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static bool IsValid(this StorageRectangle rect)
        {
            // If one of the rect parameters is NaN this is an invalid rectangle
            var isValid = false;
            var point1 = IsValid(rect.A11.ToPoint());
            var point2 = IsValid(rect.A12.ToPoint());
            var point3 = IsValid(rect.A21.ToPoint());
            var point4 = IsValid(rect.A22.ToPoint());

            if (point1 && point2 && point3 && point4)
                isValid = true;

            return isValid;
        }

        /// <summary>
        /// IsValid
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public static bool IsValid(this Point point)
        {
            var isValid = false;

            if (!double.IsNaN(point.X))
                if (!double.IsNaN(point.Y))
                    isValid = true;

            return isValid;
        }

        /// <summary>
        /// Storage Point to string
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public static string ToString(this StoragePoint point)
        {
            return point.X.ToString() + point.Y.ToString();
        }

        /// <summary>
        /// StoragePoint to System.Windows.Point
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public static Point ToPoint(this StoragePoint point)
        {
            return new Point(point.X, point.Y);
        }

        /// <summary>
        /// Storage system to sql point
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public static string ToSqlPoint(this System.Windows.Point point)
        {
            return point.X + " " + point.Y;
        }

        /// <summary>
        /// System.Windows.Point to storage system point
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public static StoragePoint ToStoragePoint(this System.Windows.Point point)
        {
            return new StoragePoint() { X = point.X, Y = point.Y };
        }

        /// <summary>
        /// Return a well known text representation of the rectangle
        /// </summary>
        public static string ToWKT(this StorageRectangle rect)
        {
            Point topleft = rect.A11.ToPoint();
            Point topright = rect.A12.ToPoint();
            Point botleft = rect.A21.ToPoint();
            Point botright = rect.A22.ToPoint();

            // Construct a SQL Geometry from our rect comprised of points
            var ngs = NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
            var builder = new SqlGeometryBuilder();
            
            builder.SetSrid(0);
            builder.BeginGeometry(OpenGisGeometryType.Polygon);
            builder.BeginFigure(topleft.X, topleft.Y);
            builder.AddLine(topright.X, topright.Y);
            builder.AddLine(botright.X, botright.Y);
            builder.AddLine(botleft.X, botleft.Y);
            builder.AddLine(topleft.X, topleft.Y);
            builder.EndFigure();
            builder.EndGeometry();
            SqlGeometry polygon = builder.ConstructedGeometry.MakeValid();
            var output = polygon.ToString().ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-us"));
            
            return output;
        }

        /// <summary>
        /// To Rect
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static Rect ToRect(this StorageRectangle rect)
        {
            var width = rect.A12.X - rect.A11.X;
            var height = rect.A21.Y - rect.A11.Y;
            var x = rect.A11.X;
            var y = rect.A11.Y;
            var newrect = new System.Windows.Rect(x, y, width, height);
            return newrect;
        }

        /// <summary>
        ///  Contains
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static bool Contains(this StorageRectangle rect, StoragePoint point)
        {
            var isContained = false;
            var width = rect.A12.X - rect.A11.X;
            var height = rect.A21.Y - rect.A11.Y;
            var x = rect.A11.X;
            var y = rect.A11.Y;

            Point pointInRect = point.ToPoint();

            isContained = ToRect(rect).Contains( pointInRect);

            return isContained;
        }

        /// <summary>
        ///  Contains, assuming rect2 is actually a rect
        /// </summary>
        /// <param name="rect1"></param>
        /// <param name="rect2"></param>
        /// <returns></returns>
        public static bool Contains(this StorageRectangle rect1, StorageRectangle rect2)
        {
            var isContained = false;
            Rect r1 = rect1.ToRect();
            Rect r2 = rect2.ToRect();

            isContained = r1.Contains(r2);

            return isContained;
        }


        public static bool Intersects(this StorageRectangle rect1, StorageRectangle rect2)
        {
            var intersects = false;
            Rect r1 = rect1.ToRect();
            Rect r2 = rect2.ToRect();

            intersects = r1.IntersectsWith(r2);

            return intersects;
        }
    }
}
