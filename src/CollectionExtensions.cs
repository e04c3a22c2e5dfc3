using System;
using System.Collections.Generic;

/// <summary>
/// List helpers used across the game: random pick, mapping into a new list, and acting on the
/// elements that match a condition.
/// </summary>
public static class CollectionExtensions
{
    /// <summary>
    /// An element picked at random (UnityEngine.Random), or default(T) for an empty or null list.
    /// </summary>
    public static T Random<T>(this IList<T> aList)
    {
        if (aList == null || aList.Count == 0)
        {
            return default(T);
        }
        return aList[UnityEngine.Random.Range(0, aList.Count)];
    }

    /// <summary>
    /// A new list with aSelector applied to each element, in order.
    /// </summary>
    public static List<TResult> CreateList<T, TResult>(this IEnumerable<T> aSource, Func<T, TResult> aSelector)
    {
        List<TResult> lResult = new List<TResult>();
        foreach (T lItem in aSource)
        {
            lResult.Add(aSelector(lItem));
        }
        return lResult;
    }

    /// <summary>
    /// A new list with aSelector applied to the elements that pass aCondition, in order.
    /// </summary>
    public static List<TResult> CreateList<T, TResult>(this IEnumerable<T> aSource, Func<T, bool> aCondition, Func<T, TResult> aSelector)
    {
        List<TResult> lResult = new List<TResult>();
        foreach (T lItem in aSource)
        {
            if (aCondition(lItem))
            {
                lResult.Add(aSelector(lItem));
            }
        }
        return lResult;
    }

    /// <summary>
    /// Like CreateList, but the null results are left out (for Unity objects, destroyed ones too).
    /// </summary>
    public static List<TResult> CreateListNonNull<T, TResult>(this IEnumerable<T> aSource, Func<T, TResult> aSelector) where TResult : class
    {
        List<TResult> lResult = new List<TResult>();
        foreach (T lItem in aSource)
        {
            TResult lValue = aSelector(lItem);
            UnityEngine.Object lUnityObject = lValue as UnityEngine.Object;
            if (lValue != null && (!(lValue is UnityEngine.Object) || lUnityObject != null))
            {
                lResult.Add(lValue);
            }
        }
        return lResult;
    }

    /// <summary>
    /// Calls aAction on every element that passes aCondition. The elements are read from a copy,
    /// so aAction may change the collection.
    /// </summary>
    public static void ForAll<T>(this IEnumerable<T> aSource, Func<T, bool> aCondition, Action<T> aAction)
    {
        foreach (T lItem in new List<T>(aSource))
        {
            if (aCondition(lItem))
            {
                aAction(lItem);
            }
        }
    }

    public static bool IsNullOrEmpty<T>(this ICollection<T> aCollection)
    {
        return aCollection == null || aCollection.Count == 0;
    }

    /// <summary>
    /// How many elements pass aCondition.
    /// </summary>
    public static int CountAll<T>(this IEnumerable<T> aSource, Func<T, bool> aCondition)
    {
        return System.Linq.Enumerable.Count(aSource, aCondition);
    }

    /// <summary>
    /// The first element that is a TResult, or null when none is.
    /// </summary>
    public static TResult FindAs<T, TResult>(this IEnumerable<T> aSource) where TResult : class, T
    {
        return aSource.FindAs<TResult>();
    }

    /// <summary>
    /// The first element that is a TResult, or null when none is.
    /// </summary>
    public static TResult FindAs<TResult>(this System.Collections.IEnumerable aSource) where TResult : class
    {
        return System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<TResult>(aSource));
    }

    /// <summary>
    /// Removes each element of aItems from aList (its first occurrence); the ones not in aList are skipped.
    /// </summary>
    public static void RemoveRange<T>(this List<T> aList, IEnumerable<T> aItems)
    {
        foreach (T lItem in aItems)
        {
            aList.Remove(lItem);
        }
    }
}
