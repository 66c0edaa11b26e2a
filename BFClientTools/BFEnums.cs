/*
 * Returns an enum's values in ordinal order of their names; two names that share one value give
 * that value twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BFClientTools
{
    public static class BFEnums<T> where T : struct, Enum
    {
        public static List<T> GetNamesSortedByName() => Enum.GetNames(typeof(T)).OrderBy(name => name, StringComparer.Ordinal).Select(name => (T)Enum.Parse(typeof(T), name)).ToList();
    }
}
