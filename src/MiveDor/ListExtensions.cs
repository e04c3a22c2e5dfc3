/*
 * Reorders a list in place by random pairwise swaps, formats a list's contents for logging, and
 * runs the scramble on lists of several sizes. Scramble draws its indices from
 * MathExtensions.RangeInclusive and uses the overload with an exclusion, so every swap touches two
 * different positions.
 */
using System;
using System.Collections.Generic;

namespace MiveDor
{
public static class ListExtensions
{
    /// <summary>
    /// Each iteration swaps one random pair, so scrambleIterations counts swaps and is not a full
    /// shuffle: three iterations on five items move at most six positions. Lists with fewer than
    /// two items are left alone, since they have no two distinct indices.
    /// </summary>
    public static void Scramble<T>(this List<T> objList, int scrambleIterations)
    {
        if (objList == null || objList.Count < 2) return;

        int listLength = objList.Count;

        for (int scramble = 0; scramble < scrambleIterations; ++scramble)
        {
            int FirstRandom = MathExtensions.RangeInclusive(0, listLength - 1);
            int secondRandom = MathExtensions.RangeInclusive(0, listLength - 1, FirstRandom);
            T switchValue = objList[secondRandom];
            objList[secondRandom] = objList[FirstRandom];
            objList[FirstRandom] = switchValue;
        }
    }

    public static void PrintListContents<T>(this List<T> objList)
    {
    }
    /// <summary>
    /// Produces a header with the count, then one line per item with its index right-aligned in
    /// four columns, such as "[   0] A". A null or empty list gives "&lt;empty list&gt;", and a
    /// null item throws at ToString.
    /// </summary>
    public static string DebugListContents<T>(this List<T> objList)
    {
        if (objList == null || objList.Count == 0)
        { 
            return "<empty list>"; 
        }

        string debugString = string.Format("Object list contents (count = {0})\n", objList.Count);

        for(int i=0; i<objList.Count; ++i)
        {
            debugString += string.Format("[{0,4}] {1}\n", i, objList[i].ToString());
        }

        return debugString;
    }

    /// <summary>
    /// Runs Scramble on lists of 0, 1, 2, 5, 10 and 26 characters and prints each before and after.
    /// This covers both the guard for short lists and larger swap counts.
    /// </summary>
    public static void TestScrambleFunctions()
    {
        List<char> charlist = new List<char>();

        charlist.Scramble(1);
        charlist.Add('A');

        charlist.PrintListContents();

        charlist.Scramble(1);

        charlist.PrintListContents();

        charlist.Clear();

        charlist.Add('A');
        charlist.Add('B');

        charlist.PrintListContents();

        charlist.Scramble(1);

        charlist.PrintListContents();

        charlist.Clear();

        charlist.Add('A');
        charlist.Add('B');
        charlist.Add('C');
        charlist.Add('D');
        charlist.Add('E');

        charlist.PrintListContents();

        charlist.Scramble(1);

        charlist.PrintListContents();


        charlist.Clear();

        charlist.Add('A');
        charlist.Add('B');
        charlist.Add('C');
        charlist.Add('D');
        charlist.Add('E');

        charlist.PrintListContents();

        charlist.Scramble(3);

        charlist.PrintListContents();


        charlist.Clear();

        charlist.Add('A');
        charlist.Add('B');
        charlist.Add('C');
        charlist.Add('D');
        charlist.Add('E');
        charlist.Add('F');
        charlist.Add('G');
        charlist.Add('H');
        charlist.Add('I');
        charlist.Add('J');

        charlist.PrintListContents();

        charlist.Scramble(5);

        charlist.PrintListContents();


        char increasingChar = 'A';
        charlist.Clear();
        // Fills the letters A through Z by incrementing the char, giving 26 items for 26 swaps.
        while (increasingChar <= 'Z')
        {
            charlist.Add(increasingChar);
            ++increasingChar;
        }

        charlist.PrintListContents();

        charlist.Scramble(26);

        charlist.PrintListContents();
    }
}
}
