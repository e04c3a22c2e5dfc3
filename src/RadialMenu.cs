using System;
using System.Collections.Generic;
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A wheel of icons turned by dragging. MAX_VISIBLE_ITEM icons are spread evenly on a circle of
/// RADIUS around m_IconContainer, the items of ItemList repeated in turn; the icon at the top of
/// the circle (where m_UpperPoint sits) is the current one. Rotate turns the wheel by degrees:
/// positive clockwise, negative counter-clockwise.
/// </summary>
public class RadialMenu : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	/// <summary>
	/// Marks the top of the circle, at (0, RADIUS) in m_IconContainer.
	/// </summary>
	public GameObject m_UpperPoint;

	/// <summary>
	/// Centre of the circle and parent of the icons; the menu itself when not set.
	/// </summary>
	public Transform m_IconContainer;

	/// <summary>
	/// Cloned for each icon.
	/// </summary>
	public RadialMenuItemIcon m_IconPrefab;

	protected int MAX_VISIBLE_ITEM = 8;
	protected float RADIUS = 100f;

	protected readonly List<RadialMenuItemIcon> mRadialMenuItemIcons = new List<RadialMenuItemIcon>();
	protected Vector3 mInitScale = Vector3.one;
	protected bool m_Initialized;

	/// <summary>
	/// Degrees the wheel is turned clockwise from its start, where the first icon is at the top.
	/// </summary>
	protected float mRotation;

	private List<RadialMenuItem> mItemList = new List<RadialMenuItem>();

	/// <summary>
	/// Raised each time the icons have been (re)built from ItemList.
	/// </summary>
	public event Action Initialized;

	public bool IsInitialized
	{
		get { return m_Initialized; }
	}

	public List<RadialMenuItemIcon> RadialMenuItemIconList
	{
		get { return mRadialMenuItemIcons; }
	}

	/// <summary>
	/// Setting the items rebuilds the wheel, back at its start position.
	/// </summary>
	public List<RadialMenuItem> ItemList
	{
		get { return mItemList; }
		set
		{
			mItemList = value ?? new List<RadialMenuItem>();
			m_Initialized = false;
			mRotation = 0f;
			InitRadialMenu(null);
			m_Initialized = true;
			Initialized.SafeInvokeExt();
		}
	}

	private Transform IconContainer
	{
		get { return m_IconContainer != null ? m_IconContainer : transform; }
	}

	/// <summary>
	/// Builds the icons; aGroup is the pool they are taken from, or null to clone m_IconPrefab.
	/// </summary>
	public virtual void InitRadialMenu(PoolGroup aGroup)
	{
		CreateIcons(aGroup);
		ReSize();
	}

	protected void CreateIcons()
	{
		CreateIcons(null);
	}

	protected void CreateIcons(PoolGroup aGroup)
	{
		for (int i = 0; i < mRadialMenuItemIcons.Count; i++)
		{
			if (mRadialMenuItemIcons[i] != null)
			{
				Destroy(mRadialMenuItemIcons[i].gameObject);
			}
		}
		mRadialMenuItemIcons.Clear();

		if (mItemList.Count == 0 || m_IconPrefab == null)
		{
			return;
		}

		for (int i = 0; i < MAX_VISIBLE_ITEM; i++)
		{
			GameObject lIconObject = aGroup != null
				? aGroup.GetInstance(m_IconPrefab.gameObject, IconContainer)
				: Instantiate(m_IconPrefab.gameObject, IconContainer);
			lIconObject.SetActive(true);
			lIconObject.transform.localScale = mInitScale;
			RadialMenuItemIcon lIcon = lIconObject.GetComponent<RadialMenuItemIcon>();
			lIcon.Init(this, mItemList[i % mItemList.Count]);
			mRadialMenuItemIcons.Add(lIcon);
		}
		RotateIcon();
	}

	/// <summary>
	/// Turns the wheel by aDegrees (positive clockwise); call RotateIcon to move the icons.
	/// </summary>
	protected void Rotate(float aDegrees)
	{
		mRotation = (mRotation + aDegrees) % 360f;
		if (mRotation < 0f)
		{
			mRotation += 360f;
		}
		ClampRotation();
	}

	/// <summary>
	/// Puts every icon at its place on the circle for the current rotation.
	/// </summary>
	protected void RotateIcon()
	{
		int lCount = mRadialMenuItemIcons.Count;
		for (int i = 0; i < lCount; i++)
		{
			float lAngle = (90f - mRotation - i * 360f / lCount) * Mathf.Deg2Rad;
			mRadialMenuItemIcons[i].transform.localPosition = new Vector3((float)System.Math.Cos(lAngle) * RADIUS, (float)System.Math.Sin(lAngle) * RADIUS, 0f);
		}
		RedefineAlpha();
	}

	/// <summary>
	/// Restyles the icons after a move (e.g. enlarges the current one).
	/// </summary>
	public virtual void ReSize()
	{
	}

	/// <summary>
	/// Fades the icons after a move.
	/// </summary>
	public virtual void RedefineAlpha()
	{
	}

	/// <summary>
	/// Limits mRotation after a turn; the wheel turns freely by default.
	/// </summary>
	protected virtual void ClampRotation()
	{
	}

	/// <summary>
	/// An icon was tapped: by default its item's OnClick is called.
	/// </summary>
	public virtual void OnItemClick(RadialMenuItem aOwner)
	{
		if (aOwner != null && aOwner.OnClick != null)
		{
			aOwner.OnClick(aOwner);
		}
	}

	public virtual void OnBeginDragging(PointerEventData aEventData)
	{
	}

	public virtual void OnContinueDragging(PointerEventData aEventData)
	{
		Rotate(aEventData.delta.x);
		RotateIcon();
		ReSize();
	}

	public virtual void OnEndDragging(PointerEventData aEventData)
	{
	}

	public void OnBeginDrag(PointerEventData aEventData)
	{
		OnBeginDragging(aEventData);
	}

	public void OnDrag(PointerEventData aEventData)
	{
		OnContinueDragging(aEventData);
	}

	public void OnEndDrag(PointerEventData aEventData)
	{
		OnEndDragging(aEventData);
	}
}
