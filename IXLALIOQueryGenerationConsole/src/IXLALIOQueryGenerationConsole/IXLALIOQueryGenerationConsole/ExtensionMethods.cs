/*
 * Turns an object into one line of text: through reflection it takes each public property of T
 * that carries TuplePropertyAttribute, formats its value under the en-US culture and writes a
 * separator after it.
 */
using FenviRen.Attributes;
using System;
using System.Linq;
using System.Reflection;
using System.Text;

namespace IXLALIOQueryGenerationConsole {
    public static class ExtensionMethods {
        public static string TupleToOutputString<T>(this T tuple) {
            return TupleToOutputString(tuple, ", ");
        }

        /* this is a duplication of Tuple.ToString(). It is more appropriate to use this method because the CSV formatting is better */
        public static string TupleToOutputString<T>(this T tuple, string separator) {
            StringBuilder sb = new StringBuilder();
            var ci = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

            Type type = typeof(T);

            foreach (PropertyInfo prop in type.GetProperties()) {
                var attr = prop.GetCustomAttribute(typeof(TuplePropertyAttribute));
                if (attr != null) {
                    sb.AppendFormat(ci, "{0}", prop.GetGetMethod().Invoke(tuple, null));
                    // The separator follows every value, the last included, so values 1 and ab
                    // with "|" give "1|ab|".
                    sb.Append(separator);
                }
            }

            return sb.ToString();
        }
    }
}
