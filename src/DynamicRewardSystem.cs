using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A booth's collect bubble whose reward is worked out when it is collected (RewardSystem holds
/// fixed rewards): the booth passes the callback that turns its bank into doobers.
/// </summary>
public class DynamicRewardSystem : MonoBehaviour
{
    private Action<List<DooberCreationData>> mOnCollect;

    public bool IsRewardAvailable
    {
        get { return mOnCollect != null; }
    }

    public void DisplayRewardBubble(Action<List<DooberCreationData>> aOnCollect)
    {
        mOnCollect = aOnCollect;
    }

    /// <summary>Collects the shown reward, if any, as when its bubble is touched.</summary>
    public void CollectIfAvailable()
    {
        if (mOnCollect == null) return;
        var lOnCollect = mOnCollect;
        mOnCollect = null;
        lOnCollect(new List<DooberCreationData>());
    }
}
