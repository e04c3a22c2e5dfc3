/*
 * Adds a value to a list only when Contains finds no equal element.
 */
using System.Collections.Generic;

public static class ListExtensions
{
    public static void AddUnique<TValue>(this List<TValue> aList, TValue aValue)
    {
        if (aList.Contains(aValue))
        {
            return;
        }

        aList.Add(aValue);
    }
}
