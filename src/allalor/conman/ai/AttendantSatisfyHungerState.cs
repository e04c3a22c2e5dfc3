/*
 * Sends a hungry attendant to a food booth entrance, keeps it waiting there for the booth's visit
 * time, then has it eat and clears its hunger. Enter checks the visit and registers the visitor.
 * Execute keeps the destination on the entrance and starts the waiting coroutine once the
 * attendant arrives. The coroutine ends in an eat animation whose callback releases the booth.
 * Exit stops any running coroutine and restores obstacle avoidance and the bladder flag.
 */
using System.Collections;
using BelmeZa;
using SkinAnimations;
using UnityEngine;
using GameEnums;

namespace allalor.conman.ai
{
    public class AttendantSatisfyHungerState : State
    {
        AttendantController controller;

        BoothController FoodStand;
        float VisitTimeLimit;
        Coroutine SatisfyHungerCoroutine;
        SuspendForSeconds mSuspendGetReleived;
        Vector3 mTargetDestination;

        public AttendantSatisfyHungerState() : base()
        {
        }
        
        protected sealed override void Enter()
        {
            if (controller == null)
            {
                controller = (AttendantController) mStateMachineGraph.Controller;
            }

            // Any failed check cancels the visit. Because of short-circuiting, AddVisitor runs
            // only once the booth exists and is a food booth.
            if (!controller.Visitor.VisitingBooth || controller.Visitor.VisitingBooth.BoothType != EBoothType.Food ||
                !controller.Visitor.VisitingBooth.VisitorsSystem.AddVisitor(controller.Visitor) ||
                controller.Visitor.VisitingBooth.Merchand.MaxMoneyInBankReached())
            {
                controller.Visitor.CancelVisit();
                return;
            }

            FoodStand = controller.Visitor.VisitingBooth;
            // Falls back to a one-second limit when the booth has no visitor system.
            VisitTimeLimit = FoodStand && FoodStand.VisitorsSystem != null ? FoodStand.VisitorsSystem.VisitTimeLimitInSeconds : 1;

            if (mSuspendGetReleived == null)
            {
                // Created once and reused for every loop of the coroutine, so each yield waits one
                // second of convention time.
                mSuspendGetReleived = MonoSingleton<TimeModule>.Instance.SuspendForSeconds(ETimeContext.Convention, 1);
            }

            // Avoidance stays off while the attendant walks to the entrance, and Exit sets it back
            // to low quality.
            controller.ConventionMover.NavMeshAgentController.NavMeshAgent.obstacleAvoidanceType =
                ObstacleAvoidanceType.NoObstacleAvoidance;
            controller.AnimationSystem.Play(EAnimations.AttendantWalkHungry);
            mTargetDestination = controller.Visitor.VisitingBooth.Entrance.position;
            controller.ConventionMover.SetDestination(mTargetDestination);
            mTargetDestination = controller.ConventionMover.TargetDestination;
        }
        
        public sealed override void Execute()
        {
            if (!controller.Visitor.VisitingBooth)
            {
                controller.Visitor.CancelVisit();
                return;
            }
            controller.ConventionMover.SetDestination(controller.Visitor.VisitingBooth.Entrance.position);
            mTargetDestination = controller.ConventionMover.TargetDestination;

            // Once the coroutine has started, only the destination refresh above keeps running.
            if(SatisfyHungerCoroutine != null)
            {
                return;
            }
            
            // The attendant counts as arrived when it is within 0.1 units of the mover's accepted
            // destination.
            if (Vector3.Distance(controller.gameObject.transform.position, mTargetDestination) > 0.1f)
            {
                return;
            }
            
            controller.ConventionMover.StayOnPlace();
            controller.AnimationSystem.Play(EAnimations.AttendantIdleHungry);
            SatisfyHungerCoroutine = controller.StartCoroutine(ReleaveHungerCoroutine());
        }
        
        protected sealed override void Exit()
        {
            if (SatisfyHungerCoroutine != null)
            {
                controller.StopCoroutine(SatisfyHungerCoroutine);
                SatisfyHungerCoroutine = null;
            }

            controller.BodyMonitor.IsBladderPaused = false;
            controller.ConventionMover.NavMeshAgentController.NavMeshAgent.obstacleAvoidanceType =
                ObstacleAvoidanceType.LowQualityObstacleAvoidance;
        }
        
        public sealed override void Reset()
        {
            controller = null;
        }

        IEnumerator ReleaveHungerCoroutine()
        {
            // The counter goes up before each wait and is checked after it. With a limit of 3 and
            // a count starting at 0, the loop waits four times and exits when the count reaches 4.
            while (true)
            {
                controller.Visitor.VisitingTimeInSeconds++;
                yield return mSuspendGetReleived;
                if (controller.Visitor.VisitingTimeInSeconds > VisitTimeLimit)
                {
                    break;
                }
            }

            controller.Visitor.mEatenMealCount++;
            controller.BuyMerchandise(FoodStand);
            // FinishEating runs when the eat animation completes, not at once.
            controller.AnimationSystem.Play(EAnimations.Eat, FinishEating);
        }
        
        void FinishEating()
        {
            controller.BodyMonitor.ResetHunger();
            FoodStand.VisitorLeft(controller.Visitor);
            controller.Visitor.SetVisitingBooth(null);
            controller.StateSystem.RemoveStatus(EStatus.Hungry);
            // Cleared so that a later Exit does not try to stop a coroutine that has already
            // finished.
            SatisfyHungerCoroutine = null;
        }
    }
}
