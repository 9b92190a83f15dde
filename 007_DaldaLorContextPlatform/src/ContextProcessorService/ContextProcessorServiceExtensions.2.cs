/*
 * Writes a StorageRectangle's four corners as a WKT polygon string, which Setup then parses into
 * SQL Server geometry.
 */
using System;
using System.Linq;
using System.Globalization;

namespace DaldaLor.ContextPlatform.ContextProcessorService
{
    public static class ContextProcessorServiceExtensions
    {

        public static string ToWKT(this StorageRectangle rect)
        {
            // Corners are written as A11, A12, A22, A21, with A11 repeated last to close the ring.
            // A null corner throws.
            string wktRect = String.Concat(
                "POLYGON((",
                rect.A11.X.ToString(CultureInfo.InvariantCulture), " ",
                rect.A11.Y.ToString(CultureInfo.InvariantCulture), ",",
                rect.A12.X.ToString(CultureInfo.InvariantCulture), " ",
                rect.A12.Y.ToString(CultureInfo.InvariantCulture), ",",
                rect.A22.X.ToString(CultureInfo.InvariantCulture), " ",
                rect.A22.Y.ToString(CultureInfo.InvariantCulture), ",",
                rect.A21.X.ToString(CultureInfo.InvariantCulture), " ",
                rect.A21.Y.ToString(CultureInfo.InvariantCulture), ",",
                rect.A11.X.ToString(CultureInfo.InvariantCulture), " ",
                rect.A11.Y.ToString(CultureInfo.InvariantCulture), "))");

            return wktRect;
        }
    }
}
