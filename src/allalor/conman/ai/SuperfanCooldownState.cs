/*
 * Keeps the superfan wandering and out of visitor handling for 10 seconds of convention time.
 * Enter disables VisitorsSystem and sets the picture status to Cooldown. Execute counts down, then
 * resets the status to None and flags the state ready to end. Exit enables VisitorsSystem again.
 */
using DG.Tweening;
using BelmeZa;
using UnityEngine;
using allalor.conman.ai;

namespace allalor.conman.ai
{
    public class SuperfanCooldownState : VirtualWanderState
    {
        private const float Cooldown = 10f;
        
        private SuperfanController mSuperfan;
        private TimeContext mTimeContext;
        private float mCooldown;
        
        protected override void Enter()
        {
            base.Enter();

            mSuperfan = (SuperfanController) mStateMachineGraph.Controller;
            mSuperfan.GetComponent<VisitorsSystem>().enabled = false;
            mSuperfan.PictureStatus = SuperfanPictureDependency.EPictureStatus.Cooldown;
            mSuperfan.ConventionMover.SetAvoidancePriority(ENavMeshPriority.SuperfanWandering);

            mTimeContext = MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.Convention);
            
            // The countdown restarts at the full 10 s on every Enter.
            mCooldown = Cooldown;
        }

        public override void Execute()
        {
            // Uses the convention clock, so the cooldown follows that context's DeltaTime rather
            // than frame count.
            mCooldown -= mTimeContext.DeltaTime;
            
            if (mCooldown > 0)
            {
                return;
            }
            
            mSuperfan.PictureStatus = SuperfanPictureDependency.EPictureStatus.None;
            
            IsStateReadyToEnd = true;
        }
        
        protected override void Exit()
        {
            // Runs whether or not the countdown finished, so leaving early still restores visitor
            // handling.
            mStateMachineGraph.Controller.GetComponent<VisitorsSystem>().enabled = true;
        }
    } // end of class
} // end of namespace
