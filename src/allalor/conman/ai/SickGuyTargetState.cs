/*
 * Picks an attendant for the sick guy to chase and tracks how long until he vomits. Enter gathers
 * attendants inside the targeting range, drops those already in the controller's
 * TargettedAttendantList, takes one at random, adds it to that list and has the mover chase it. If
 * none is left, the mover wanders instead. Reaching the target, or the puke timeout that Execute
 * counts down, sets IsVomiting on the controller. If the target leaves the convention or the path
 * fails, the handlers are removed and the mover goes back to wandering.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using allalor.conman;


namespace allalor.conman.ai
{
    public class SickGuyTargetState : State
    {
        private SickGuyController mController;
        private TimeContext mTimeContext;
        private float mVomitCountDelay;
        private AttendantController mTarget;
        
        /// <summary>
        /// Static, so every instance shares this buffer; Enter uses it only inside one call. At
        /// most 16 colliders are reported, and any beyond that are dropped.
        /// </summary>
        private static readonly Collider[] RadiusHitArray = new Collider[16];
        
        protected override void Enter()
        {
            mController = (SickGuyController) mStateMachineGraph.Controller;
            mTimeContext = MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.Convention);
            // The countdown restarts on every Enter, including the Enter that Resume runs again.
            mVomitCountDelay = mController.GameEvent.Specialization.sickGuyPukeTimeout;
            mController.AnimationSystem.Play(SkinAnimations.EAnimations.Walk);

            // The non-alloc query writes into the shared buffer and returns how many entries it
            // filled, which is never more than 16.
            int hitCount = Physics.OverlapSphereNonAlloc(
                mController.transform.position,
                mController.GameEvent.Specialization.sickGuyTargetingRange,
                RadiusHitArray);

            List<AttendantController> attendantList = new List<AttendantController>();
            for (int i = 0, count = hitCount; i < count; ++i)
            {
                Collider item = RadiusHitArray[i];
                if (item == null)
                {
                    continue;
                }

                // An attendant found through a child collider still counts, and AddUnique keeps an
                // attendant that has several colliders from being listed twice.
                AttendantController attendant = item.GetComponentInParent<AttendantController>();
                if (attendant != null)
                {
                    attendantList.AddUnique(attendant);
                }
            }
            // Removes attendants this controller already targets, so the same one is not chosen
            // again while it stays in that list.
            attendantList.RemoveRange(mController.TargettedAttendantList);

            // With no candidate, no handlers are subscribed and mTarget stays null, but Execute
            // still counts the timeout down.
            if (attendantList.Count <= 0)
            {
                mController.ConventionMover.Wander();
                return;
            }

            mTarget = attendantList.Random();

            mTarget.AttendantLeftConvention += OnAttendantLeftConvention;
            mController.TargettedAttendantList.Add(mTarget);

            mController.ConventionMover.DestinationNotReached += OnDestinationNotReached;
            // The callback runs when the chase reaches the target, so he vomits at once rather
            // than waiting for the timeout.
            mController.ConventionMover.ChaseTarget(mTarget.transform, delegate
            {
                mController.IsVomiting = true;
            });
        }

        private void OnAttendantLeftConvention(AttendantController aAttendant)
        {
            OnDestinationNotReached();
        }

        private void OnDestinationNotReached()
        {
            if (mTarget != null)
            {
                mTarget.AttendantLeftConvention -= OnAttendantLeftConvention;
            }
            mController.ConventionMover.DestinationNotReached -= OnDestinationNotReached;
            mController.ConventionMover.Wander();
        }
        
        public override void Execute()
        {
            // Convention time drives the countdown. For example, a 5 s timeout at a DeltaTime of
            // 0.02 reaches zero after 250 calls, with or without a target.
            mVomitCountDelay -= mTimeContext.DeltaTime;

            if (mVomitCountDelay <= 0)
            {
                mController.IsVomiting = true;
            }
        }
        
        protected override void Exit()
        {
            if (mTarget != null)
            {
                mTarget.AttendantLeftConvention -= OnAttendantLeftConvention;
            }
            mController.ConventionMover.DestinationNotReached -= OnDestinationNotReached;
            mTarget = null;
        }

        /// <summary>
        /// Resuming re-runs Enter, which takes a new target: the one taken before, and its
        /// handlers, are let go first.
        /// </summary>
        public override void Resume()
        {
            mController.TargettedAttendantList.Remove(mTarget);
            Exit();
            base.Resume();
        }
        
        public override void Reset()
        {
            // Clears the controller reference, so Enter must run again before Execute.
            mController.ConventionMover.DestinationNotReached -= OnDestinationNotReached;
            mController = null;
            
            base.Reset();
        }
    } // end of class
} // end of namespace
