/*
 * Attribute that names a crowd bubble; RData asks ResourceModule for that prefab's data on first
 * read, caches it, and asks again while the result is null.
 */
using System;
using BelmeZa;

public class BubbleAttribute : Attribute
{
    public readonly string BubbleName;
    private RData mRData;

    public BubbleAttribute(string aBubbleName)
    {
        BubbleName = aBubbleName;
    }

    public RData RData
    {
        get { return mRData ?? (mRData = MonoSingleton<ResourceModule>.Instance.Bubble.GetCrowdBubblePrefabRData(BubbleName)); }
    }
}
