/*
 * Satisfied when the graph's AIController is within a set straight-line distance of its
 * ConventionMover.TargetDestination. Initialize caches the controller from the graph, so it must
 * run before Verify.
 */
using allalor.conman.ai;
using UnityEngine;

namespace allalor.conman.ai
{
    ///<summary>
    ///Used by the 'WRAY_MOVING' state to verify if the character has reached its target
    ///</summary>
    public class AIHasReachedTargetDependency : StateTransitionDependency
    {
        private AIController controller;
        /// <summary>
        /// Defaults to 1 but is readonly, so only the constructor can change it.
        /// </summary>
        private readonly float mMinDistanceToTarget = 1;


        public AIHasReachedTargetDependency(float aMinDistanceToTarget)
        {
            mMinDistanceToTarget = aMinDistanceToTarget;
        }

        public override bool Verify()
        {
            // Inclusive 3D distance, so a height difference counts; with threshold 1, a target
            // exactly 1 unit away counts as reached.
            return Vector3.Distance(controller.gameObject.transform.position, controller.ConventionMover.TargetDestination) <= mMinDistanceToTarget;
        }

        public override void Initialize(StateMachineGraph aStateMachineGraph)
        {
            base.Initialize(aStateMachineGraph);
            controller = mStateMachineGraph.Controller;
        }
    }
}
