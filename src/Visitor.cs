using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What an attendant is visiting (an attendant component): the booth or superfan it heads to, the
/// ones already seen, its spot in a booth queue and its meals. CancelVisit gives the current
/// target up and leaves the queue.
/// </summary>
public class Visitor : MonoBehaviour, IAttendantComponent
{
    public readonly List<BoothController> VisitedBooths = new List<BoothController>();
    public readonly List<SuperfanController> VisitedSuperfans = new List<SuperfanController>();

    /// <summary>
    /// Seconds spent at the current point of interest (counted by the visiting state).
    /// </summary>
    public int VisitingTimeInSeconds;

    public int mEatenMealCount;
    public int mMaxMealCount;

    public BoothController VisitingBooth { get; private set; }
    public SuperfanController VisitingSuperfan { get; private set; }

    /// <summary>
    /// The queue spot given by the booth's queue; null when not queued.
    /// </summary>
    public Transform QueuePosition { get; private set; }

    public bool IsInQueue { get { return QueuePosition != null; } }

    public void SetVisitingBooth(BoothController aBooth)
    {
        VisitingBooth = aBooth;
        VisitingTimeInSeconds = 0;
    }

    public void SetVisitingSuperfan(SuperfanController aSuperfan)
    {
        VisitingSuperfan = aSuperfan;
        VisitingTimeInSeconds = 0;
    }

    /// <summary>
    /// The superfan will not be picked again, and is given up if it is the current target.
    /// </summary>
    public void SetNoGoSuperfan(SuperfanController aSuperfan)
    {
        if (!VisitedSuperfans.Contains(aSuperfan))
        {
            VisitedSuperfans.Add(aSuperfan);
        }

        if (VisitingSuperfan == aSuperfan)
        {
            VisitingSuperfan = null;
        }
    }

    public void GetInQueue(Transform aQueuePosition)
    {
        QueuePosition = aQueuePosition;
    }

    public void RemovedFromQueue()
    {
        QueuePosition = null;
    }

    /// <summary>
    /// Leaves the booth (and its queue) or superfan being visited and clears both targets.
    /// </summary>
    public void CancelVisit()
    {
        BoothController lBooth = VisitingBooth;
        SuperfanController lSuperfan = VisitingSuperfan;

        VisitingBooth = null;
        VisitingSuperfan = null;
        VisitingTimeInSeconds = 0;

        if (lBooth != null)
        {
            lBooth.VisitorLeft(this);
        }

        if (lSuperfan != null)
        {
            lSuperfan.VisitorLeft(this);
        }

        QueuePosition = null;
    }

    #region IAttendantComponent
    public void OnEnterConvention(com.garrarel.conman.convention.attendee.configuration.AttendeesConfiguration aConfiguration, AttendantController aController = null)
    {
        VisitedBooths.Clear();
        VisitedSuperfans.Clear();
        mEatenMealCount = 0;
        mMaxMealCount = aConfiguration.maximumMealsPerVisit;
    }

    public void OnLeaveConvention()
    {
        CancelVisit();
    }

    public void OnFeaverModeStarted() {}

    public void OnFeaverModeEnded() {}
    #endregion
}
