using System.Collections.Generic;
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using UnityEngine;

/// <summary>
/// Shows a character's speech bubbles (tweets...) one after the other above its head: queued
/// types are taken from the bubble pool in order, each is played and handed back to the pool when
/// its animation is done, then the next one shows.
/// </summary>
public class BubblesSystem : MonoBehaviour
{
    /// <summary>
    /// Where the bubbles appear; the character itself when not set.
    /// </summary>
    public Transform BubbleContainer;

    private readonly Queue<EBubbleType> mQueue = new Queue<EBubbleType>();
    private AbstractBubble mCurrentBubble;

    public void QueueBubble(EBubbleType aType)
    {
        if (aType == EBubbleType.None)
        {
            return;
        }

        mQueue.Enqueue(aType);

        if (mCurrentBubble == null)
        {
            ShowNextBubble();
        }
    }

    private void ShowNextBubble()
    {
        while (mQueue.Count > 0)
        {
            BubbleAttribute lAttribute = EnumExtension.GetAttributeExt<BubbleAttribute>(mQueue.Dequeue());
            if (lAttribute == null)
            {
                continue;
            }

            Transform lParent = BubbleContainer != null ? BubbleContainer : transform;
            GameObject lInstance = PoolManager.Instance.BubblePool.GetInstance(lAttribute.RData, lParent.position, Quaternion.identity, lParent);
            if (lInstance == null)
            {
                continue;
            }

            lInstance.SetActive(true);
            mCurrentBubble = lInstance.GetComponent<AbstractBubble>();
            if (mCurrentBubble == null)
            {
                PoolManager.Instance.BubblePool.ReleaseInstance(lInstance);
                continue;
            }

            mCurrentBubble.AnimationDone += OnBubbleAnimationDone;
            mCurrentBubble.PlayAnimation();
            return;
        }
    }

    private void OnBubbleAnimationDone()
    {
        ReleaseCurrentBubble();
        ShowNextBubble();
    }

    private void ReleaseCurrentBubble()
    {
        if (mCurrentBubble == null)
        {
            return;
        }

        mCurrentBubble.AnimationDone -= OnBubbleAnimationDone;
        if (PoolManager.IsInstantiated)
        {
            PoolManager.Instance.BubblePool.ReleaseInstance(mCurrentBubble.gameObject);
        }
        mCurrentBubble = null;
    }

    private void OnDisable()
    {
        mQueue.Clear();
        ReleaseCurrentBubble();
    }
}
