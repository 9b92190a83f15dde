/*
 * Small helpers of the expression classes.
 */
using System;

namespace Garratia.Sparql
{
	public static class Util
	{
		public static TOutput[] ConvertAll<TInput, TOutput>(TInput[] array, Converter<TInput, TOutput> converter)
		{
			return Array.ConvertAll(array, converter);
		}
	}
}
