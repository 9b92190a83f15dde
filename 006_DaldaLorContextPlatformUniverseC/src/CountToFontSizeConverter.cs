/*
 * Binding converter that maps a double to a font size by scaling it by ten, rounding, adding 9 and
 * capping the result at 38; ConvertBack is unsupported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace DaldaLor.ContextPlatform.Universe.Controls
{
    public class CountToFontSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed double or the cast throws. Example: 1.26 gives 12.6,
            // rounded to 13, size 22; 3.0 gives 30, then 39, capped to 38. Math.Round rounds
            // halves to even, so 0.25 gives 2.5, rounded to 2.
            double c = ((double)value) * 10.0;
            double c2 = Math.Round(c);
            int c1 = (int)c2;

            double d = 6 + c1 + 3;
            double e = 38;

            return (d) < e ? (6.0 + c1 + 3) : 38.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException("The method or operation is not implemented.");
        }
    }
}
