/*
 * Picks a random attendee who has arrived at the convention and is not leaving, and publishes it
 * as TargetAttendant. If no attendee qualifies during Initialize, a coroutine on TutorialModule
 * retries every 0.5 seconds. The step is satisfied once a target is stored.
 */
using UnityEngine;
using System.Collections.Generic;

using BelmeZa;

namespace Allalor.ConMan.Tutorial
{
    public class TargetAttendantDependency : TutorialDependency
    {
        private AttendantController mTargetAttendant;
        private Coroutine FindTargetAttendantCoroutine;
        /// <summary>
        /// Cached once and reused by every retry of the polling loop.
        /// </summary>
        private WaitForSeconds WaitToFindAttendant;
        private float WaitToFindAttendantTime = 0.5f;

        protected override void Initialize()
        {
            mTargetAttendant = ObtainRandomAttendant();
            if (mTargetAttendant != null)
            {
                MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant = mTargetAttendant;
                mIsSatisfied = true;
            }
            else
            {
                WaitToFindAttendant = new WaitForSeconds(WaitToFindAttendantTime);
                // TutorialModule hosts the coroutine, since this ScriptableObject cannot run one
                // itself.
                FindTargetAttendantCoroutine = MonoSingleton<TutorialModule>.Instance.StartCoroutine(FindAttendantCoroutine());
                mIsSatisfied = false;
            }
        }

        public override void Cease()
        {
            // The coroutine clears its own handle when it finishes, so this stops only a search
            // still in progress.
            if(FindTargetAttendantCoroutine != null)
            {
                MonoSingleton<TutorialModule>.Instance.StopCoroutine(FindTargetAttendantCoroutine);
            }
        }

        System.Collections.IEnumerator FindAttendantCoroutine()
        {
            // The wait follows each attempt, so a found attendant is published about 0.5 seconds
            // after being picked.
            while(mTargetAttendant == null)
            {
                mTargetAttendant = ObtainRandomAttendant();
                yield return WaitToFindAttendant;
            }
            MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant = mTargetAttendant;
            mIsSatisfied = true;
            FindTargetAttendantCoroutine = null;
        }
        /// <summary>
        /// Takes a valid attendant on the party. Null if none
        /// </summary>
        AttendantController ObtainRandomAttendant()
        {
            int count = CrowdComponent.Instance.Attendees.Count;
            List<int> validCandidatesIndices = new List<int>();
            for (int attendantIndex = 0; attendantIndex< count;++attendantIndex)
            {
                // Eligible attendees are those not leaving that have the ArrivedAtConvention
                // status.
                if (!CrowdComponent.Instance.Attendees[attendantIndex].IsLeavingConvention && CrowdComponent.Instance.Attendees[attendantIndex].StateSystem.HasStatus(GameEnums.EStatus.ArrivedAtConvention))
                {
                    validCandidatesIndices.Add(attendantIndex);
                }
            }
            count = validCandidatesIndices.Count;
            // Unity's integer Random.Range excludes its upper bound, so with 3 candidates it
            // returns index 0, 1 or 2.
            return count > 0 ? 
                CrowdComponent.Instance.Attendees[validCandidatesIndices[Random.Range(0, count)]] 
                    : null;
        }
    }
}
