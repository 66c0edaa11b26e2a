/*
 * Culture-independent int formatting and a helper that joins strings.
 */
using System.Globalization;

namespace BFClientTools
{
    public static class BFStrings
    {
        public static string ToStringInvariant(this int value) => value.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// The separator goes only between items: starting from null, adding "b" then "c" with ", "
        /// gives "b", then "b, c".
        /// </summary>
        public static void AppendWithSeparator(ref string str, string separator, string value) => str += (string.IsNullOrEmpty(str) ? "" : separator) + value;
    }
}
