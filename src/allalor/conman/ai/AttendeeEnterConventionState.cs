/*
 * Walks an attendee to the convention entrance and adds the ArrivedAtConvention status when it
 * gets there; an attendee already inside gets the status at once without moving. The status is
 * this state's only outcome, since it never sets IsStateReadyToEnd.
 */
using UnityEngine;
using BelmeZa;

namespace allalor.conman.ai
{
    public class AttendeeEnterConventionState : State
    {
        public bool IsAlreadyInConvention = false;
        private AttendantController mAttendeeController;

        public override void Execute() {}
        protected override void Exit() {}

        protected override void Enter()
        {
            // The controller is cached on the first entry and reused on later entries.
            if (mAttendeeController == null)
            {
                mAttendeeController = (AttendantController) mStateMachineGraph.Controller;
            }

            if (this.IsAlreadyInConvention)
            {
                mAttendeeController.StateSystem.AddStatus(GameEnums.EStatus.ArrivedAtConvention);

                return;
            }


            mAttendeeController.AnimationSystem.Play(SkinAnimations.EAnimations.Walk);
            // OnDestinationReached is the mover's arrival callback, so the status is added only
            // once the entrance is reached.
            mAttendeeController.ConventionMover.SetDestination(MonoSingleton<ConventionEditorModule>.Instance.EntranceDoorPosition, OnDestinationReached, 1f);
            mAttendeeController.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantWandering);
        }

        private void OnDestinationReached()
        {
            mAttendeeController.StateSystem.AddStatus(GameEnums.EStatus.ArrivedAtConvention);
        }
    }
}
