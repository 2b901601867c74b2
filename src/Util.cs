/*
 * Joins each item's string form, with the separator between neighbours.
 */
using System.Collections.Generic;

public static class Util
{
    public static string Join<T>(IEnumerable<T> items, string separator)
    {
        return string.Join(separator, items);
    }
}
