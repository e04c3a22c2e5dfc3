using System;
using System.Collections.Generic;

namespace Snowstorm.Extensions
{
    /// <summary>
    /// List helpers.
    /// </summary>
    public static class ListExtensions
    {
        /// <summary>
        /// Removes the first item that matches aMatch; false when none does.
        /// </summary>
        public static bool Remove<T>(this List<T> aList, Predicate<T> aMatch)
        {
            int lIndex = aList.FindIndex(aMatch);
            if (lIndex < 0)
                return false;
            aList.RemoveAt(lIndex);
            return true;
        }
    }
}
