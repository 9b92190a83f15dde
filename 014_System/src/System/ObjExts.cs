/*
 * Converts a string to a typed value through the TypeDescriptor converter for the type, keeping a
 * default when the string is null or empty or the conversion fails.
 */
using System.ComponentModel;

namespace System
{
    public static class ObjExts
    {
        public static T As<T>(this string @this)
        {
            var result = default(T);
            return As(@this, result);
        }

        /// <summary>
        /// Conversion errors go to standard error and the default is returned, so
        /// "x".As&lt;int&gt;(5) gives 5 while "42".As&lt;int&gt;() gives 42.
        /// </summary>
        public static T As<T>(this string @this, T defaultValue)
        {
            T result = defaultValue;

            if (!String.IsNullOrEmpty(@this))
            {
                var converter = TypeDescriptor.GetConverter(typeof(T));

                if (converter != null)
                {
                    try
                    {
                        var value = (T)converter.ConvertFrom(@this);
                        result = value;
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine(ex);
                    }
                }
                else
                {
                    Console.Error.WriteLine("no converted for ({0})", typeof(T));
                }
            }

            return result;
        }
    }
}
