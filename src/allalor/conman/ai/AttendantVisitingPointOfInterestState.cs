/*
 * Runs an attendant's visit to a booth, a VIP booth or a superfan, from arriving in the target's
 * queue to the entertainment at the end. Enter picks the visit kind, marks the attendant Busy,
 * registers arrival with the target and listens for its VisitorAdded event. When this attendant is
 * admitted, it walks to a point of interest and starts the GetEntertained coroutine. That
 * coroutine waits out the visit time and then buys merchandise, gets an autograph or takes a
 * picture. Execute only keeps a VIP visitor at its queue slot. Exit undoes the subscriptions,
 * statuses and movement settings that Enter changed.
 */
using UnityEngine;
using BelmeZa;

namespace allalor.conman.ai
{
    public class AttendantVisitingPointOfInterestState : State
    {
        /// <summary>
        /// None means Enter found no target. VIP is a booth whose IsVipBooth is true, and it
        /// replaces Booth when that holds.
        /// </summary>
        enum EVisitingType
        {
            None,
            VIP,
            Booth,
            SuperFan
        }

        /// <summary>
        /// Cast from the graph's Controller on the first Enter. Reset nulls it, so the next Enter
        /// casts again.
        /// </summary>
        AttendantController controller;

        /// <summary>
        /// Set in Enter and read by Execute, Exit, the access handler and the coroutine, so all of
        /// them follow the same branch. If Enter returns early it keeps whatever value it already
        /// had.
        /// </summary>
        EVisitingType VisitingType;

        /// <summary>
        /// Created once and then reused. Each loop pass in GetEntertained yields one of them, which
        /// suspends for 1 second of convention time. Reset does not clear them.
        /// </summary>
        SuspendForSeconds      mSuspendSuperFan;
        SuspendForSeconds mSuspendBoothInterest;

        /// <summary>
        /// Kept so Exit can stop a visit that is still running when the state is left.
        /// </summary>
        System.Collections.IEnumerator GetEntertainedCoroutine;

        protected override void Enter()
        {
            if (controller == null)
            {
                controller = ( AttendantController ) mStateMachineGraph.Controller;
            }

            if ( mSuspendSuperFan == null )
            {
                mSuspendSuperFan = TimeModule.Instance.SuspendForSeconds(ETimeContext.Convention, 1);
            }

            if ( mSuspendBoothInterest == null )
            {
                mSuspendBoothInterest = TimeModule.Instance.SuspendForSeconds(ETimeContext.Convention, 1);
            }

            // Subscribed on every Enter and removed in Exit. Each handler also removes itself
            // after cancelling the visit.
            controller.ConventionMover.PathToDestinationNotFound += OnPathToTargetNotFound;
            controller.ConventionMover.DestinationNotReached += OnDestinationNotReached;

            // A superfan target wins when both a superfan and a booth are set.
            if (controller.Visitor.VisitingSuperfan)
            {
                VisitingType = EVisitingType.SuperFan;
            }
            else if (controller.Visitor.VisitingBooth)
            {
                VisitingType = EVisitingType.Booth;

                if(controller.Visitor.VisitingBooth.IsVipBooth)
                {
                    VisitingType = EVisitingType.VIP;
                }
            }
            else
            {
                // With no target, the attendant is neither marked Busy nor registered with
                // anything.
                return;
            }

            // Both changes are reversed in Exit.
            controller.StateSystem.AddStatus(GameEnums.EStatus.Busy);
            controller.BodyMonitor.IsPaused = true;

            switch (VisitingType)
            {
                case EVisitingType.VIP:
                case EVisitingType.Booth:

                    // A booth that is not at max health refuses the visit, so it is cancelled
                    // before any VisitorAdded subscription or arrival is made.
                    if( !controller.Visitor.VisitingBooth.IsAtMaxHealth)
                    {
                        controller.Visitor.CancelVisit();
                        return;
                    }
                    else
                    {
                        // Subscribed before VisitorArrived. If the booth admits the visitor
                        // synchronously and raises VisitorAdded at once, the handler still
                        // receives it.
                        controller.Visitor.VisitingBooth.VisitorsSystem.VisitorAdded += OnTargetVisitAccessObtained;
                        controller.Visitor.VisitingBooth.VisitorArrived(controller.Visitor);
                    }

                    break;

                case EVisitingType.SuperFan:
                    
                    controller.Visitor.VisitingSuperfan.VisitorsSystem.VisitorAdded += OnTargetVisitAccessObtained;
                    controller.Visitor.VisitingSuperfan.VisitorArrived(controller.Visitor);
                    break;
            }

            // Avoidance stays off while queuing and visiting. Exit sets it back to low quality.
            controller.ConventionMover.NavMeshAgentController.NavMeshAgent.obstacleAvoidanceType = UnityEngine.ObstacleAvoidanceType.NoObstacleAvoidance;
        }

        public override void Execute()
        {
            // Only VIP visits do per-frame work here. Booth and superfan visits are driven by
            // events and the coroutine.
            if(VisitingType != EVisitingType.VIP)
            {
                return;
            }

            // For the purpose of sneaking attendant through the queue, we must inspect visitor's current data whether the booth exists and is still VIP one.
            if (! controller.Visitor.VisitingBooth || ((VipBoothController)controller.Visitor.VisitingBooth).VIPSystem.AssignedVIP == null)
            {
                // Cancels when the booth has gone or no VIP is assigned to it any more.
                controller.Visitor.CancelVisit();
                return;
            }

            // Check if the Visitor is present in the queue.
            if ( ! controller.Visitor.IsInQueue)
                return;

            // A missing queue slot, or one 15 or more units away, ends the visit. For example, a
            // slot 20 units off cancels, and one 3 units off does not.
            if ( controller.Visitor.QueuePosition == null || Vector3.Distance( controller.Visitor.QueuePosition.position, controller.gameObject.transform.position) >= 15.0f) 
            {
                controller.Visitor.CancelVisit();
                return;
            }

            // Remember, convert to the position to the floor.
            Vector3 queuePosition = controller.Visitor.QueuePosition.position;
                    // Zeroing y means the comparison below looks at the same flattened point that
                    // is later passed to SetDestination. The destination is then re-issued only
                    // when the queue slot moves.
                    queuePosition.y = 0;

            // Check whether the ConventionMover is stand still nearby the QueuePosition.
            if (controller.ConventionMover.TargetDestination != queuePosition) 
            {
                // Re-paths and plays Walk each time the queue slot changes, for example when the
                // queue advances.
                controller.ConventionMover.SetDestination( queuePosition );
                controller.AnimationSystem.Play(SkinAnimations.EAnimations.Walk);
            }

            // Visually correct, restair to "standing" state.
            if (Vector3.Distance(controller.ConventionMover.TargetDestination, controller.gameObject.transform.position) < 0.1f)
            {
                // Within 0.1 units of the target the attendant switches to Idle. At 0.05 units
                // away Idle plays, and this repeats every frame while the attendant stands there.
                controller.AnimationSystem.Play(SkinAnimations.EAnimations.Idle);
            }
        }

        protected override void Exit()
        {
            // Stopping the coroutine keeps it from running the entertainment or cancelling the
            // visit after the state has ended.
            if ( GetEntertainedCoroutine != null )
            {
                controller.StopCoroutine(GetEntertainedCoroutine);
                GetEntertainedCoroutine = null;
            }

            controller.ConventionMover.PathToDestinationNotFound -= OnPathToTargetNotFound;
            controller.ConventionMover.DestinationNotReached -= OnDestinationNotReached;

            switch (VisitingType)
            {
                case EVisitingType.VIP:
                case EVisitingType.Booth:
                    BoothExit();
                    break;

                case EVisitingType.SuperFan:
                    SuperfanExit();
                    break;
            }

            controller.StateSystem.RemoveStatus(GameEnums.EStatus.Busy);
            controller.BodyMonitor.IsPaused = false;

            // Restores normal movement and the avoidance quality that Enter turned off.
            controller.ConventionMover.MoveNormaly();
            controller.ConventionMover.NavMeshAgentController.NavMeshAgent.obstacleAvoidanceType = UnityEngine.ObstacleAvoidanceType.LowQualityObstacleAvoidance;

            // These removals also cover paths where the exit helpers returned early. Removing a
            // handler that is not subscribed from a C# event does nothing.
            if (controller.Visitor.VisitingBooth)
            {
                controller.Visitor.VisitingBooth.VisitorsSystem.VisitorAdded -= OnTargetVisitAccessObtained;
            }

            if (controller.Visitor.VisitingSuperfan)
            {
                controller.Visitor.VisitingSuperfan.VisitorsSystem.VisitorAdded -= OnTargetVisitAccessObtained;
            }
        }

        /// <summary>
        /// Only the controller and the visit kind are cleared. The suspension objects and the
        /// coroutine field carry over.
        /// </summary>
        public override void Reset()
        {
            controller = null;

            VisitingType = EVisitingType.None;
        }

        /// <summary>
        /// Skips the work when the booth has already been cleared, for example by
        /// GetBoothEntertainment after it called VisitorLeft, so VisitorLeft is not sent twice.
        /// </summary>
        void BoothExit()
        {
            if (!controller.Visitor.VisitingBooth)
            {
                return;
            }

            controller.Visitor.VisitingBooth.VisitorLeft(controller.Visitor);
            controller.Visitor.VisitingBooth.VisitorsSystem.VisitorAdded -= OnTargetVisitAccessObtained;
        }

        void SuperfanExit()
        {
            if (!controller.Visitor.VisitingSuperfan)
            {
                return;
            }

            controller.Visitor.VisitingSuperfan.VisitorLeft(controller.Visitor);
            controller.Visitor.VisitingSuperfan.VisitorsSystem.VisitorAdded -= OnTargetVisitAccessObtained;
        }

        /// <summary>
        /// VisitorAdded fires for every visitor the target admits, so this handler reacts only to
        /// this controller's own visitor. The null check covers calls that arrive after Reset.
        /// </summary>
        void OnTargetVisitAccessObtained(Visitor visitor)
        {
            if(controller == null)
            {
                return;
            }

            if (visitor != controller.Visitor)
            {
                return;
            }

            // Admission ends queuing: InQueue is cleared, the attendant stops and idles, and only
            // then walks on.
            controller.StateSystem.RemoveStatus(GameEnums.EStatus.InQueue);
            controller.ConventionMover.StayOnPlace();
            controller.AnimationSystem.Play(SkinAnimations.EAnimations.Idle);

            switch (VisitingType)
            {
                case EVisitingType.VIP:
                case EVisitingType.Booth:

                    if (!controller.Visitor.VisitingBooth)
                    {
                        return;
                    }

                    // Unsubscribing here means later admissions of other visitors no longer reach
                    // this state.
                    controller.Visitor.VisitingBooth.VisitorsSystem.VisitorAdded -= OnTargetVisitAccessObtained;
                    // A booth sends the attendant to a random point of interest. On arrival the
                    // callback starts the entertainment coroutine and stores it for Exit.
                    controller.ConventionMover.SetDestination(controller.Visitor.VisitingBooth.PointsOfInterestHandler.GetRandomPointOfInterest().position, () =>
                    {
                        GetEntertainedCoroutine = GetEntertained();
                        controller.StartCoroutine(GetEntertainedCoroutine);
                    }, 1);
                    controller.AnimationSystem.Play(SkinAnimations.EAnimations.Walk);

                    break;

                case EVisitingType.SuperFan:

                    if (!controller.Visitor.VisitingSuperfan)
                    {
                        return;
                    }

                    controller.ConventionMover.TurnOffObstacleAvoidance(2);
                    controller.Visitor.VisitingSuperfan.VisitorsSystem.VisitorAdded -= OnTargetVisitAccessObtained;
                    // A superfan has a single point of interest, so every superfan visit goes to
                    // the same spot.
                    controller.ConventionMover.SetDestination(controller.Visitor.VisitingSuperfan.PointOfInterest.position, () =>
                    {
                        GetEntertainedCoroutine = GetEntertained();
                        controller.StartCoroutine(GetEntertainedCoroutine);
                    });
                    controller.AnimationSystem.Play(SkinAnimations.EAnimations.Walk);

                    break;
            }
        }

        /// <summary>
        /// The visit limit defaults to 1 and is replaced only by the booth's VisitorsSystem value,
        /// so superfan visits always use 1.
        /// </summary>
        System.Collections.IEnumerator GetEntertained()
        {
            controller.ConventionMover.StayOnPlace();
            controller.AnimationSystem.Play(SkinAnimations.EAnimations.Idle);

            var visitTimeLimit = 1;
            if (controller.Visitor.VisitingBooth != null)
            {
               var visitorsSystem = controller.Visitor.VisitingBooth.GetComponent<VisitorsSystem>();
                if (visitorsSystem != null)
                {
                    visitTimeLimit = visitorsSystem.VisitTimeLimitInSeconds;
                }
            }

            // Booth visits keep Idle, while VIP and superfan visits play Talk.
            switch (VisitingType)
            {
                case EVisitingType.VIP:
                case EVisitingType.SuperFan:
                    controller.AnimationSystem.Play(SkinAnimations.EAnimations.Talk);
                    break;
            }

            while (true)
            {
                // Each pass adds one, then waits one suspension. Starting from 0 with a limit of
                // 1, the count reaches 1 (not over), then 2 (over), so the loop runs two passes.
                controller.Visitor.VisitingTimeInSeconds++;

                switch (VisitingType)
                {
                    case EVisitingType.VIP:
                    case EVisitingType.Booth:
                        yield return mSuspendBoothInterest;
                        break;

                    case EVisitingType.SuperFan:
                        yield return mSuspendSuperFan;
                        break;
                }

                if (controller.Visitor.VisitingTimeInSeconds > visitTimeLimit)
                {
                    break;
                }
            }

            // The target may have been cleared during the wait, for example by another system, so
            // the visit is cancelled instead of entertained.
            if (!controller.Visitor.VisitingBooth && !controller.Visitor.VisitingSuperfan)
            {
                controller.Visitor.CancelVisit();
                yield break;
            }

            switch (VisitingType)
            {
                case EVisitingType.Booth:
                    GetBoothEntertainment();
                    break;

                case EVisitingType.VIP:
                    GetVIPEntertainment();
                    break;

                case EVisitingType.SuperFan:
                    GetSuperfanEntertainment();
                    break;
            }
        
            // Reset so the next visit counts from zero. A cancelled visit returns before reaching
            // this line.
            controller.Visitor.VisitingTimeInSeconds = 0;
            controller.ConventionMover.TurnOffObstacleAvoidance(7);
        }

        void GetBoothEntertainment()
        {
            if (controller.Visitor.VisitingBooth == null)
            {
                return;
            }

            // Buys first. When the Use animation finishes, the callback records the booth as
            // visited, leaves it and clears it.
            controller.BuyMerchandise(controller.Visitor.VisitingBooth);

            controller.AnimationSystem.Play(SkinAnimations.EAnimations.Use, () =>
            {
                controller.Visitor.VisitedBooths.Add(controller.Visitor.VisitingBooth);
                controller.Visitor.VisitingBooth.VisitorLeft(controller.Visitor);
                controller.Visitor.SetVisitingBooth(null);
            });
        }

        void GetVIPEntertainment()
        {
            if (controller.Visitor.VisitingBooth == null)
            {
                controller.Visitor.CancelVisit();
                return;
            }

            // Any exception from the purchase is discarded, so the autograph flow continues either
            // way.
            try
            {
                controller.BuyMerchandise(controller.Visitor.VisitingBooth);
            }
            catch (System.Exception)
            {
            }

            // Re-checked because the booth could have lost VIP status or its VIP during the wait.
            if ( ! controller.Visitor.VisitingBooth.IsVipBooth )
            {
                controller.Visitor.CancelVisit();
                return;
            }

            var booth = ( VipBoothController ) controller.Visitor.VisitingBooth;

            if ( booth.VIPSystem.AssignedVIP == null )
            {
                controller.Visitor.CancelVisit();
                return;
            }

            // After the autograph and the Use animation, the visitor leaves the booth, records it,
            // walks to the entrance and cancels the visit on arrival.
            booth.VIPSystem.AssignedVIP.SignAutograph(() => {

                // A need (hunger, bladder) may have ended the visit during the autograph.
                if ( controller.Visitor.VisitingBooth == null ) return;

                controller.AnimationSystem.Play( SkinAnimations.EAnimations.Use , () => {
                    // VisitingBooth is not cleared here, so it still points at this booth for the
                    // walk to its entrance.
                    controller.Visitor.VisitingBooth.VisitorLeft(controller.Visitor);
                    controller.Visitor.VisitedBooths.Add( controller.Visitor.VisitingBooth );
                    controller.AnimationSystem.Play(SkinAnimations.EAnimations.Walk);
                    controller.ConventionMover.SetDestination( controller.Visitor.VisitingBooth.Entrance.position , () => {
                        controller.Visitor.CancelVisit();
                    } , 2 );

                });

            } );
        }

        void GetSuperfanEntertainment()
        {
            if (!controller.Visitor.VisitingSuperfan)
            {
                return;
            }

            var superfan = controller.Visitor.VisitingSuperfan;
            // Facing is frozen to the right while the picture plays and unfrozen in the callback.
            controller.AnimationSystem.ForceLookingDirectionToRight();
            controller.AnimationSystem.IsFacingDirectionUpdated = false;

            controller.AnimationSystem.Play(SkinAnimations.EAnimations.AttendantPictures, () =>
            {
                // Besides recording the visit, the superfan is marked as a no-go for this visitor
                // before the target is cleared.
                controller.Visitor.VisitedSuperfans.Add(superfan);
                superfan.VisitorLeft(controller.Visitor);
                controller.Visitor.SetNoGoSuperfan(superfan);
                controller.Visitor.SetVisitingSuperfan(null);
                controller.AnimationSystem.IsFacingDirectionUpdated = true;
            });

            // The picture and the broadcast happen straight away, while the animation is still
            // playing, not in its callback.
            superfan.PictureCollector.TakePicture();
            Messenger.Broadcast("SuperfanPictureTaken");
        }

        /// <summary>
        /// Cancels, then unsubscribes so that a repeated event cannot cancel twice. Exit's later
        /// removal is then a no-op.
        /// </summary>
        void OnPathToTargetNotFound()
        {
            controller.Visitor.CancelVisit();
            controller.ConventionMover.PathToDestinationNotFound -= OnPathToTargetNotFound;
        }

        void OnDestinationNotReached()
        {
            controller.Visitor.CancelVisit();
            controller.ConventionMover.DestinationNotReached -= OnDestinationNotReached;
        }
    }
}
