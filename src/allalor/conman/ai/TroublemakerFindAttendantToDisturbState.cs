/*
 * Looks for an attendant for the troublemaker to disturb, choosing at random among attendees that
 * have arrived and are not leaving. When one is found, the controller's OnAttendantLeftConvention
 * is subscribed to that attendant's leaving event. Otherwise he walks to a random convention
 * position and searches again on arrival. The search also runs again when the destination is not
 * reached.
 */
using System.Collections.Generic;
using UnityEngine;
using allalor.conman.ai;

namespace allalor.conman.ai
{
    public class TroublemakerFindAttendantToDisturbState : State
    {
        private TroubleMakerController controller;
        
        protected override void Enter()
        {
            controller = (TroubleMakerController) mStateMachineGraph.Controller;
            controller.ConventionMover.DestinationNotReached += OnDestinationNotReached;

            CheckForAttendantToDisturb();
        }
        
        public override void Execute()
        {
            
        }
        
        protected override void Exit()
        {
            controller.ConventionMover.DestinationNotReached -= OnDestinationNotReached;
        }
        
        private void OnDestinationNotReached()
        {
            CheckForAttendantToDisturb();
        }

        private void CheckForAttendantToDisturb()
        {
            controller.AnimationSystem.Play(SkinAnimations.EAnimations.Idle);

            // Drops any previous target before searching, so a new search always starts with no
            // target.
            controller.UntargetAttendantToDisturb();
            
            if (0 < CrowdComponent.Instance.AttendenceCount)
            {
                // Works on a copy, so removing rejected attendees does not change the crowd's own
                // collection.
                List<AttendantController> attendees =
                    new List<AttendantController>(CrowdComponent.Instance.Attendees);
                var validCount = attendees.Count;
                // Every rejection shrinks the list, so the loop ends once a target is kept or the
                // list is empty. For example, with 3 attendees where the first pick is leaving, it
                // is removed and the next pick comes from 2.
                while (0 < validCount && (controller.AttendantToDisturb == null))
                {
                    int index = Random.Range(0, validCount);
                    controller.AttendantToDisturb = attendees[index];
                    // Rejects attendees that are leaving or have not yet arrived.
                    if (controller.AttendantToDisturb.StateSystem
                            .HasStatus(GameEnums.EStatus.IsLeavingConvention)
                        || !controller.AttendantToDisturb.StateSystem
                            .HasStatus(GameEnums.EStatus.ArrivedAtConvention))
                    {
                        attendees.Remove(controller.AttendantToDisturb);
                        controller.AttendantToDisturb = null;
                    }
                    
                    validCount = attendees.Count;
                }
            }
            if (controller.AttendantToDisturb != null)
            {
                controller.AttendantToDisturb.AttendantLeftConvention += controller.OnAttendantLeftConvention;
            }
            else
            {
                Vector3 position = PositionsFinderUtility.FindRandomPositionWithinTheConvention();
                // The search runs again when this destination is reached.
                controller.ConventionMover.SetDestination(position, CheckForAttendantToDisturb, 5.0f);
                controller.AnimationSystem.Play(SkinAnimations.EAnimations.Walk);
            }
        }
    }
} // end of namespace
