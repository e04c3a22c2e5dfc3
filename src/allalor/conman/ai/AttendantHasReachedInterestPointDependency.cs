/*
 * Measures, on each Verify, the distance from the attendant to the entrance of the booth or
 * superfan its Visitor is heading to, and is satisfied within MinDistanceToTarget. Reset clears
 * both cached references so the next Initialize fetches them again. DistanceToTargetPoint holds
 * the last measured distance and goes back to infinity when there is no target, on Initialize and
 * on Reset.
 */
using allalor.conman.ai;
using UnityEngine;

namespace allalor.conman.ai
{
    ///<summary>
    ///Verifies if the attendant has reached the interest point it is visiting
    ///</summary>
    public class AttendantHasReachedInterestPointDependency : StateTransitionDependency {
        private Visitor visitor;
        private AttendantController controller;
        /// <summary>
        /// Public and settable after construction; the parameterless constructor leaves it at 1.
        /// </summary>
        public float MinDistanceToTarget = 1;
        private float DistanceToTargetPoint = float.PositiveInfinity;

        public AttendantHasReachedInterestPointDependency() {}

        public AttendantHasReachedInterestPointDependency(float minDistance)
        {
            MinDistanceToTarget = minDistance;
        }

        public override bool Verify() {

            if (visitor.VisitingBooth || visitor.VisitingSuperfan)
            {
                // When both a booth and a superfan are set, the booth's entrance is used.
                var targetPos = visitor.VisitingBooth ? visitor.VisitingBooth.Entrance.position : visitor.VisitingSuperfan.Entrance.position;
                DistanceToTargetPoint = Vector3.Distance(targetPos, controller.gameObject.transform.position);
            }
            else
            {
                DistanceToTargetPoint = float.PositiveInfinity;
            }

            // Inclusive check; the infinity used when there is no target never passes a finite
            // threshold.
            return DistanceToTargetPoint <= MinDistanceToTarget;
        }

        public override void Initialize(StateMachineGraph aStateMachineGraph) 
        {
            base.Initialize(aStateMachineGraph);

            if (!controller)
            {
                controller = mStateMachineGraph.Controller as AttendantController;
            }

            // The visitor comes from the cached controller, which is why the controller lookup has
            // to run first.
            if (!visitor)
            {
                visitor = controller.Visitor;
            }

            DistanceToTargetPoint = float.PositiveInfinity;
        }

        public override void Reset() 
        {
            visitor = null;
            controller = null;
            DistanceToTargetPoint = float.PositiveInfinity;
        }
    }
}
