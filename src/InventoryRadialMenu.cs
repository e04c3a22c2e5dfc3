/*
 * Drives an inventory tab wheel whose icons turn around a circle; the icon resting at m_UpperPoint
 * is the selected tab. Dragging rotates the wheel by the pointer delta, ReSize restyles the
 * selection, and releasing snaps at once to the selected icon. Clicking an icon scrolls to it
 * frame by frame and then invokes its owner's OnClick. ScrollTo and ScrollToImediate stop all
 * coroutines before starting theirs, so only one scroll runs at a time. RotationLocked blocks
 * dragging and ScrollTo but not the snap.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using BelmeZa;

public class InventoryRadialMenu : RadialMenu
{
    #region Constant Attributes
    /// <summary>
    /// Width of the index window after the current selection within which a clicked item is taken
    /// from the right side.
    /// </summary>
    private const int NB_VISIBLE_ITEM = 2;
    #endregion

    public Animator m_CircleAnimator;

    #region Private Attributes
    private Color mDefaultColor;
    /// <summary>
    /// Stays -1 until ReSize first finds an icon at the upper point.
    /// </summary>
    private int mCurrentSelectedIndex = -1;
    /// <summary>
    /// Kept between ReSize calls, so when no icon is near the upper point the previous selection
    /// stays.
    /// </summary>
    private int mNewSelectedIndex = -1;
    private bool mRotationLocked;
    #endregion

    #region Public Properties
    public bool RotationLocked
    {
        get { return mRotationLocked; }
        set { mRotationLocked = value; }
    }

    #endregion
    #region Overriden Methods

    /// <summary>
    /// Sets the scale, 12 visible items and a 210 radius before creating icons. The default face
    /// color comes from the first icon, if any, and ReSize then marks the initial selection.
    /// </summary>
    public override void InitRadialMenu(PoolGroup aGroup)
    {
        mInitScale = Vector3.one;
        MAX_VISIBLE_ITEM = 12;
        RADIUS = 210f;
        CreateIcons();

        if (mRadialMenuItemIcons.Count > 0)
            mDefaultColor = mRadialMenuItemIcons[0].Face.color;

        ReSize();
    }

    public override void RedefineAlpha()
    {

    }

    public override void ReSize()
    {
        int nbIcons = mRadialMenuItemIcons.Count;

        for (int i = 0; i < nbIcons; ++i)
        {
            // Any icon within 0.1 of the upper point counts as selected; if several are, the last
            // index wins.
            if (Vector3.Distance(m_UpperPoint.transform.position, mRadialMenuItemIcons[i].transform.position) < 0.1f)
            {
                mNewSelectedIndex = i;
            }
        }

        // Icons are restyled only when the selection changes. The selected one grows to 1.25 times
        // its scale, turns black and shows its glow; the rest get the cached color and scale back.
        if (mNewSelectedIndex != mCurrentSelectedIndex)
        {
            mCurrentSelectedIndex = mNewSelectedIndex;

            for (int i = 0; i < nbIcons; ++i)
            {
                if (i == mCurrentSelectedIndex)
                {
                    //ReSize Building Tab Selected
                    mRadialMenuItemIcons[i].Face.transform.parent.localScale = mInitScale * 1.25f;
                    mRadialMenuItemIcons[i].Face.color = Color.black;
                    ((InventoryRadialMenuItemIcon)mRadialMenuItemIcons[i]).m_SelectedGlow.SetActive(true);
                }
                else
                {
                    //ReSize and Reset Unselected
                    mRadialMenuItemIcons[i].Face.transform.parent.localScale = mInitScale;
                    mRadialMenuItemIcons[i].Face.color = mDefaultColor;
                    ((InventoryRadialMenuItemIcon)mRadialMenuItemIcons[i]).m_SelectedGlow.SetActive(false);
                }
            }
        }
    }

    protected override void ClampRotation()
    {
    }

    public override void OnItemClick(RadialMenuItem aOwner)
    {
        int wantedIndex = GetIndexFromButton(aOwner);
        // Clicking the already selected item does nothing, not even the sound.
        if (wantedIndex == mCurrentSelectedIndex)
        {
            return;
        }
        ConManAudioManager.Instance.PlaySFX("sfx_ui_genericselectButton", 0.9f, 0f, 0f);
        ScrollTo(GetIndexFromButton(aOwner));
    }

    public override void OnBeginDragging(PointerEventData aEventData)
    {
    }

    public override void OnEndDragging(PointerEventData aEventData)
    {
        // Snaps to the icon selected during the drag; this path ignores RotationLocked.
        ScrollToImediate(mCurrentSelectedIndex);
    }

    public override void OnContinueDragging(PointerEventData aEventData)
    {
        if (RotationLocked)
        {
            return;
        }

        // The larger delta axis drives rotation, e.g. delta (3, 10) rotates by -5 and delta (10,
        // 3) by 3.5.
        if (Mathf.Abs(aEventData.delta.y) > Mathf.Abs(aEventData.delta.x))
        {
            Rotate(aEventData.delta.y*-0.5f);
        }
        else
        {
            Rotate(aEventData.delta.x*0.35f);
        }
        ConManAudioManager.Instance.PlaySFX("sfx_inGame_moveBooth", 0.9f, 0f, 0f);

        RotateIcon();
        ReSize();
    }
    #endregion


    #region Helper Methods

    /// <summary>
    /// One owner can appear on several icons, so both directions are searched. The right match wins
    /// when it lies within NB_VISIBLE_ITEM after the current index, or just past the wrap. For
    /// example, with 12 icons and current index 10, right index 1 is taken. Otherwise the left
    /// match is used.
    /// </summary>
    private int GetIndexFromButton(RadialMenuItem aOwner)
    {
        int rightOwner = GetIndexBySide(true, aOwner);
        int leftOwner = GetIndexBySide(false, aOwner);

        //check if we are closest to right or left circle
        if ((rightOwner <= mCurrentSelectedIndex + NB_VISIBLE_ITEM && rightOwner > mCurrentSelectedIndex) || (rightOwner >= 0 && rightOwner < NB_VISIBLE_ITEM && mCurrentSelectedIndex >= mRadialMenuItemIcons.Count - NB_VISIBLE_ITEM))
            return rightOwner;
        else
            return leftOwner;
    }

    /// <summary>
    /// Searches forward from the current index, wrapping to 0, or backward, wrapping to the last
    /// icon. aOwner must own at least one icon, or the loop does not end.
    /// </summary>
    private int GetIndexBySide(bool aIsRightSide, RadialMenuItem aOwner)
    {
        int iIndex = mCurrentSelectedIndex;
        if (aIsRightSide)
        {
            while (true)
            {
                for (int i = iIndex; i < mRadialMenuItemIcons.Count; ++i)
                    if (mRadialMenuItemIcons[i].m_Owner == aOwner)
                        return i;

                iIndex = 0;
            }
        }
        while (true)
        {
            for (int i = iIndex; i >= 0; --i)
                if (mRadialMenuItemIcons[i].m_Owner == aOwner)
                    return i;

            iIndex = mRadialMenuItemIcons.Count - 1;
        }
    }

    private RadialMenuItem GetButtonFromIndex(int aIndex)
    {
        return mRadialMenuItemIcons[aIndex].m_Owner;
    }

    public void ScrollTo(int aIndex)
    {
        if (RotationLocked)
        {
            return;
        }
        // A new target replaces any scroll still in progress.
        StopAllCoroutines();
        StartCoroutine(ScrollToRoutine(aIndex));
    }
    public void ScrollToImediate(int aIndex)
    {
        StopAllCoroutines();
        StartCoroutine(ScrollToImediateRoutine(aIndex));
    }

    private IEnumerator ScrollToRoutine(int aIndex)
    {
        // Positions are read only once the base menu reports it is initialized.
        while (m_Initialized == false)
            yield return null;

        float dist = Vector3.Distance(m_UpperPoint.transform.position, mRadialMenuItemIcons[aIndex].transform.position);
        // Direction is fixed once: an icon right of the upper point means negative rotation.
        bool shouldGoLeft = m_UpperPoint.transform.position.x < mRadialMenuItemIcons[aIndex].transform.position.x;

        while (dist > 0.005)
        {
            // One step per frame, shrinking with distance: 20 above 0.15, down to 1 at 0.025 or
            // less.
            RotateWithDist(dist, shouldGoLeft);
            RotateIcon();
            ReSize();
            dist = Vector3.Distance(m_UpperPoint.transform.position, mRadialMenuItemIcons[aIndex].transform.position);

            yield return null;
        }

        RadialMenuItem item = GetButtonFromIndex(aIndex);
        // On arrival, the owner's click handler fires with the owner itself as argument.
        item.OnClick(item);
    }

    private void RotateWithDist(float aValue,bool aShouldGoLeft)
    {
        if (aValue > 0.15)
        {// faster
            if(aShouldGoLeft)Rotate(-20f);
            else Rotate(20f);
        }
        else if (aValue > 0.075)
        {
            if (aShouldGoLeft) Rotate(-10f);
            else Rotate(10f);
        }
        else if (aValue > 0.05)
        {
            if (aShouldGoLeft) Rotate(-5f);
            else Rotate(5f);
        }
        else if (aValue > 0.025)
        {
            if (aShouldGoLeft) Rotate(-2f);
            else Rotate(2f);
        }
        else
        {// slower
            if (aShouldGoLeft) Rotate(-1f);
            else Rotate(1f);
        }
    }
    private IEnumerator ScrollToImediateRoutine(int aIndex)
    {
        while (m_Initialized == false)
            yield return null;

        float dist = Vector3.Distance(m_UpperPoint.transform.position, mRadialMenuItemIcons[aIndex].transform.position);
        bool shouldGoLeft = m_UpperPoint.transform.position.x < mRadialMenuItemIcons[aIndex].transform.position.x;

        // Rotates in a single frame, starting at 1 unit per step and halving the step each time the
        // icon passes the upper point, so it settles within 0.005.
        float step = 1f;
        while (dist > 0.005)
        {
            if (shouldGoLeft) Rotate(-step);
            else Rotate(step);

            RotateIcon();
            ReSize();
            dist = Vector3.Distance(m_UpperPoint.transform.position, mRadialMenuItemIcons[aIndex].transform.position);
            bool goLeft = m_UpperPoint.transform.position.x < mRadialMenuItemIcons[aIndex].transform.position.x;
            if (goLeft != shouldGoLeft)
            {
                shouldGoLeft = goLeft;
                step *= 0.5f;
            }
        }
        // Unlike ScrollToRoutine, this path plays the select sound on arrival.
        ConManAudioManager.Instance.PlaySFX("sfx_ui_genericselectButton", 0.9f, 0f, 0f);
        RadialMenuItem item = GetButtonFromIndex(aIndex);
        item.OnClick(item);
    }
    #endregion

}
