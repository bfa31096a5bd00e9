/*
 * Adds a value to a list only when Contains finds no equal element. AddIfNotExist1 also reports
 * whether it added the value, e.g. false for a duplicate.
 */
using System.Collections.Generic;

namespace lanneren.Drive.CacheProvider
{
    public static class ListExtension
    {
        public static void AddIfNotExist<T>(this List<T> list, T value)
        {
            if (!list.Contains(value)) list.Add(value);
        }

        public static bool AddIfNotExist1<T>(this List<T> list, T value)
        {
            if (!list.Contains(value))
            {
                list.Add(value);
                return true;
            }
            return false;
        }
    }
}
