/*
 * Lets component-model code such as property grids convert between text and RdfValue. Strings are
 * parsed with RdfValue.Parse, RdfValue instances become their ToString form, and every other
 * source or target type is passed to the StringConverter base.
 */
using System;
using System.ComponentModel;

namespace Garratia.Rdf
{ 
	public class RdfValueConverter : StringConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
				return RdfValue.Parse((string)value);

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is RdfValue)
				return ((RdfValue)value).ToString();

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
