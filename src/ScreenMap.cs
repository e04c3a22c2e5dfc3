/*
 * Maps each EScreen type to the layer and screen resource it is shown with, using linear searches
 * over a serialized list that return the first matching entry. The sort helpers reorder that same
 * list in place, so after any sort a duplicated type resolves to whichever entry now comes first.
 */
using UnityEngine;
using System.Collections.Generic;
using BelmeZa;

/// <summary>
/// Screen data.
/// </summary>
[System.Serializable]
public struct ScreenData
{
	public EScreen Type;
	public ScreenManager.Layer Layer;
	public RData Screen;
	
	/// <summary>
	/// True for a default ScreenData, such as the one GetScreenData returns when no entry has the
	/// requested type.
	/// </summary>
	public static bool IsNullOrEmpty(ref ScreenData aScreenData)
	{
		return (aScreenData.Screen == null);
	}
};

/// <summary>
/// Scriptable object that maps screen types to their screen data.
/// </summary>
public class ScreenMap : ScriptableObject
{
	public List<ScreenData> m_ScreenDataList;
	
	public ScreenData GetScreenData(EScreen aType)
	{
		for(int i = 0, iC = m_ScreenDataList.Count; i < iC; ++i)
		{
			ScreenData lScreenData = m_ScreenDataList[i];
			if(lScreenData.Type == aType)
			{
				return lScreenData;
			}
		}
		return new ScreenData();
	}

	public EScreen GetEScreenByRData(RData aRData)
	{
		for(int i = 0, iC = m_ScreenDataList.Count; i < iC; ++i)
		{
			ScreenData lScreenData = m_ScreenDataList[i];
			if(lScreenData.Screen == aRData)
			{
				return lScreenData.Type;
			}
		}
		// A resource with no matching entry falls back to EScreen.None.
		return EScreen.None;
	}

	public void SortByEnum()
	{
		m_ScreenDataList.Sort(delegate(ScreenData a, ScreenData b) 
		{
			return a.Type.CompareTo(b.Type);
		});
	}
	
	public void SortByLayer()
	{
		m_ScreenDataList.Sort(delegate(ScreenData a, ScreenData b) 
		{
			return a.Layer.m_LayerID.CompareTo(b.Layer.m_LayerID);
		});
	}
	
	public void SortByName()
	{
		m_ScreenDataList.Sort(delegate(ScreenData a, ScreenData b) 
		{
			// Ordinal comparison orders by character code, so uppercase names sort before
			// lowercase ones regardless of letter.
			return System.String.Compare(a.Type.ToString(), b.Type.ToString(), System.StringComparison.Ordinal);
		});
	}
}
