using System;
using System.Collections.Generic;

using UnityEngine;
using BelmeZa;

/// <summary>
/// Tracks the HUD screens that are displayed, keyed by type, and raises an event when one is added
/// or removed.
/// </summary>
public class HUDManager : MonoSingleton<HUDManager>
{
	#region Events
	
	public event Action<EScreen> HudDisplayed
	{
		// Synchronized accessors lock on this instance, so subscribing and unsubscribing from
		// several threads cannot lose a handler.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { mHudDisplayed += value; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove { mHudDisplayed -= value; }
	}
	
	public event Action<EScreen> HudRemoved
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		add { mHudRemoved += value; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		remove { mHudRemoved -= value; }
	}

	private Action<EScreen> mHudDisplayed;
	private Action<EScreen> mHudRemoved;
	
	#endregion
	
	#region Private Fields

	/// <summary>
	/// A value stays null while its screen is still loading.
	/// </summary>
	private readonly Dictionary<EScreen, UIScreen> mActiveHudMap = 
		new Dictionary<EScreen, UIScreen>(4, EnumComparer.ScreenEnumComparer);
	
	#endregion
	
	#region Init&Destroy
	
	/// <summary>
	/// This method will be called before the object is destoryed.
	/// At this phase we should always unregister us from our dependencies to avoid zombie references.
	/// </summary>
	protected void OnDestroy ()
	{
		// Remove all event delegates
		mHudDisplayed = null;
		mHudRemoved = null;
		
		mActiveHudMap.Clear ();
		base.OnDestroy ();
	}
	
	protected override void Init ()
	{
	}

	#endregion
	
	#region Public Methods & Properties
	
	public void DisplayHud(EScreen aHudType)
	{
		DisplayHud(aHudType, null);
	}

	public bool DisplayHud(EScreen aHudType, System.Action<UIScreen> aLoadedCallback)
	{
		if (mActiveHudMap.ContainsKey(aHudType))
		{
			return false;
		}
		
		// A null placeholder reserves the type before the asynchronous load. A second DisplayHud
		// for the same type returns false until the HUD is removed.
		mActiveHudMap.Add(aHudType, null);
		
		ConManScreenManager.Instance.ShowScreen(aHudType, (UIScreen aUiScreen) => {
		        if (!mActiveHudMap.ContainsKey(aHudType))
		        {
		            if (aUiScreen != null)
		            {
		                ConManScreenManager.Instance.HideScreen(aUiScreen);
		            }
		            return;
		        }
		
		        OnHudScreenLoaded(aHudType, aUiScreen);
		        RaiseHudDisplayed(aHudType);
		
		        if (aLoadedCallback != null)
		        {
		            aLoadedCallback(aUiScreen);
		        }
		    });
		return true;
	}
	
	public void RemoveHud(EScreen aHudType)
	{
		UIScreen lUIScreen;
		
		bool lResult = mActiveHudMap.TryGetValue (aHudType, out lUIScreen);
		
		if(!lResult) {return;}
		
		// A HUD that is still loading has a null entry, so there is nothing to hide yet. Only the
		// map entry is dropped; the screen is hidden once loaded.
		if(lUIScreen != null && lUIScreen.gameObject != null)
		{
			ConManScreenManager.Instance.HideScreen(lUIScreen);
		}
		
		mActiveHudMap.Remove(aHudType);
		RaiseHudRemoved(aHudType);
	}
	

	/// <summary>
	/// Hides the hud without destroying it
	/// </summary>
	/// <param name="aHudType">A hud type.</param>
	public void HideHud (EScreen aHudType)
	{
		UIScreen lUIScreen;

		bool lResult = mActiveHudMap.TryGetValue (aHudType, out lUIScreen);

		if (!lResult) { return; }

		// These calls do nothing for a type that is not tracked or is still loading.
		if (lUIScreen != null)
		{
			lUIScreen.gameObject.SetActive (false);
		}
	}

	public void ShowHud (EScreen aHudType)
	{
		UIScreen lUIScreen;

		bool lResult = mActiveHudMap.TryGetValue (aHudType, out lUIScreen);

		if (!lResult) { return; }

		if (lUIScreen != null)
		{
			lUIScreen.gameObject.SetActive (true);
		}
	}

	public UIScreen GetHudScreen (EScreen aHudType)
	{
		UIScreen lUIScreen;
		
		if (mActiveHudMap.TryGetValue (aHudType, out lUIScreen))
		{
			return lUIScreen;
		}
		
		return null;
	}
	
	public void RemoveAllHuds ()
	{
		// Keys are collected first and the map is cleared after the loop, because removing entries
		// while enumerating a Dictionary throws.
		List<EScreen> lRemovedHudList = new List<EScreen> ();
		
		foreach (EScreen lHudScreenType in mActiveHudMap.Keys)
		{
			bool lRemoved = RemoveHudInternal (lHudScreenType);
			
			if (lRemoved)
			{
				lRemovedHudList.Add (lHudScreenType);
			}
		}
		
		mActiveHudMap.Clear ();
		
		// Removal events are raised after the clear, so handlers see an empty map.
		for (int i = 0, iC = lRemovedHudList.Count; i < iC; ++i)
		{
			RaiseHudRemoved (lRemovedHudList[i]);
		}
	}
	
	#endregion
	
	#region Private Methods
	
	private bool RemoveHudInternal (EScreen aHUDType)
	{
		UIScreen lUIScreen;
		
		bool lResult = mActiveHudMap.TryGetValue(aHUDType, out lUIScreen);
		
		if(!lResult) {return false;}
		
		// A HUD still loading has no screen yet; it is hidden once loaded (OnHudScreenLoaded).
		if(lUIScreen != null)
		{
			ConManScreenManager.Instance.HideScreen(lUIScreen);
		}
		
		return true;		
	}
	
	private void OnHudScreenLoaded (EScreen aHudType, UIScreen aUIScreen)
	{
		// If the HUD was removed while loading, its key is gone: the loaded screen is not
		// recorded and is hidden at once.
		if(mActiveHudMap.ContainsKey(aHudType))
		{
			mActiveHudMap[aHudType] = aUIScreen;
		}
		else
		{
			ConManScreenManager.Instance.HideScreen(aUIScreen);
		}
	}
	
	private void RaiseHudDisplayed (EScreen aHudType)
	{
		if (mHudDisplayed != null)
		{
			mHudDisplayed (aHudType);
		}
	}
	
	private void RaiseHudRemoved (EScreen aHudType)
	{
		if (mHudRemoved != null)
		{
			mHudRemoved (aHudType);
		}
	}
	
	#endregion	
}
