using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using BelmeZa;

/// <summary>
/// Every started button joins a static list used by lock and unlock; non-negative ids also go in a
/// lookup map.
/// </summary>
public partial class ButtonIgloo : AbstractButtonIgloo<AtlasIgloo>
{
	#region Read-only class members
	/// <summary>
	/// Dictionary of BUTTON-based iGloo Atlas where the key is its int id
	/// </summary>
	public static readonly Dictionary<int, ButtonIgloo> RegisteredUniqueButtonMap = new Dictionary<int, ButtonIgloo>();
	/// <summary>
	/// List of BUTTON-based iGloo Atlas by order of instantiation
	/// </summary>
	public static readonly List<ButtonIgloo> RegisteredButtonList = new List<ButtonIgloo>();

	#endregion

	#region Serializable members
	/// <summary>
	/// iGloo Atlas object that contain all the sprites image available
	/// </summary>
	public AtlasIgloo m_Atlas;
	/// <summary>
	/// Indicate if this button would not prevent the multiple fast click
	/// </summary>
	public bool DisableFastClickPrevention;
	#endregion

	#region Protected class members
	/// <summary>
	/// Iddicate if all buttons are locked or not
	/// </summary>
	public static bool IsLocked = false;
	/// <summary>
	/// Id to identify this specific button, negative when not important
	/// </summary>
	public int UniqueId;
	private string mSfx = "sfx_ui_genericselectButton";
	#endregion

	public override AtlasIgloo Atlas
	{	
		get { return m_Atlas; }
		protected set { m_Atlas = value; }
	}

	public override List<IImageOverride> ChildrenImages
	{
		get 
		{
			// GetComponents searches this GameObject only, not its child objects.
			var temp = new List<IImageOverride>();
			var children = GetComponents<ImageIgloo>();
			for (int i = 0; i < children.Length; ++i)
			{
				temp.Add(children[i]);
			}
			return temp;
		}
	}

	#region MonoBehaviour Functions
	public override void OnPointerClick(PointerEventData eventData)
	{
		// The 0.2-second cooldown drops fast repeat clicks entirely, including sound and base
		// handling.
		if (!DisableFastClickPrevention && GlobalCooldown.IsOnCooldown(0.2f))
		{
			return;
		}

		// Setting Sfx to null or empty silences the click; disabled buttons play nothing.
		if (interactable && !string.IsNullOrEmpty(mSfx))
		{
			ConManAudioManager.Instance.PlaySFX(mSfx, 0.9f, 0f, 0f);
		}

		base.OnPointerClick(eventData);
	}

	public string Sfx
	{//The set can be used to change the sound played
		set { mSfx = value; }
	}

	private void Start()
	{
		base.Start();

		SetUniqueId(UniqueId);

		// Buttons started while locked begin non-interactable, matching those locked earlier.
		if (IsLocked)
		{
			interactable = false;
		}
	}

	protected void OnDestroy()
	{
		ClearUniqueId();
		base.OnDestroy();
	}

	#endregion

	#region Public Functions

	/// <summary>
	/// Set the Id of the button which can be used to retrieve it later
	/// </summary>
	public void SetUniqueId(int aUniqueId)
	{
		RegisteredButtonList.AddUnique<ButtonIgloo>(this);

		UniqueId = aUniqueId;

		if(UniqueId < 0)
		{
			return;
		}
			
		// First registration wins: a later button with the same id stays listed but is not mapped.
		if (RegisteredUniqueButtonMap.ContainsKey(aUniqueId))
		{
			return;
		}

		RegisteredUniqueButtonMap.Add(aUniqueId, this);
	}

	/// <summary>
	/// Brute remove of the Unique Id on the button
	/// </summary>
	public void ClearUniqueId()
	{
		RegisteredButtonList.Remove(this);

		// Only this button's own entry is removed, so a duplicate that never got in leaves the entry
		// of the one that did.
		ButtonIgloo registered;
		if (!RegisteredUniqueButtonMap.TryGetValue(UniqueId, out registered) || !ReferenceEquals(registered, this))
		{
			return;
		}

		RegisteredUniqueButtonMap.Remove(UniqueId);
	}

	/// <summary>
	/// Retrieve the button by its associated ID
	/// </summary>
	/// <returns></returns>
	public static ButtonIgloo GetButtonByUniqueId(int aUniqueId)
	{
		ButtonIgloo button;
		if (RegisteredUniqueButtonMap.TryGetValue(aUniqueId, out button))
		{
			return button;
		}
		// Null for unknown or negative ids.
		return null;
	}

	/// <summary>
	/// Lock all the buttons instance
	/// </summary>
	public static void LockButtons()
	{
		IsLocked = true;
		for (int i = RegisteredButtonList.Count, index = 0; i > index; ++index)
		{
			// Destroyed Unity objects compare equal to null, so stale entries are skipped.
			if (RegisteredButtonList[index] != null)
			{
				RegisteredButtonList[index].interactable = false;
			}
		}
	}

	/// <summary>
	/// Unlock all the buttons instance
	/// </summary>
	public static void UnlockButtons()
	{
		IsLocked = false;
		for (int i = RegisteredButtonList.Count, index = 0; i > index; ++index)
		{
			if (RegisteredButtonList[index] != null)
			{
				RegisteredButtonList[index].interactable = true;
			}
		}
	}
	#endregion
}
