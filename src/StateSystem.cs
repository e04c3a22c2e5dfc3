using System.Collections.Generic;
using GameEnums;
using UnityEngine;

/// <summary>
/// Holds the statuses of one attendant (hungry, busy, trapped...). Statuses stack: adding one
/// keeps the others, SetStatus replaces them all. Cleared when the attendant leaves.
/// </summary>
public class StateSystem : MonoBehaviour, IAttendantComponent
{
    private readonly HashSet<EStatus> mStatuses = new HashSet<EStatus>();

    public void AddStatus(EStatus aStatus)
    {
        mStatuses.Add(aStatus);
    }

    public void RemoveStatus(EStatus aStatus)
    {
        mStatuses.Remove(aStatus);
    }

    /// <summary>
    /// Leaves aStatus as the only status.
    /// </summary>
    public void SetStatus(EStatus aStatus)
    {
        mStatuses.Clear();
        mStatuses.Add(aStatus);
    }

    public bool HasStatus(EStatus aStatus)
    {
        return mStatuses.Contains(aStatus);
    }

    #region IAttendantComponent
    public void OnEnterConvention(com.garrarel.conman.convention.attendee.configuration.AttendeesConfiguration aConfiguration, AttendantController aController = null)
    {
        mStatuses.Clear();
    }

    public void OnLeaveConvention()
    {
        mStatuses.Clear();
    }

    public void OnFeaverModeStarted() {}

    public void OnFeaverModeEnded() {}
    #endregion
}
