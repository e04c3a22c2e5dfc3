/*
 * True while the attendant's Visitor has a booth or a superfan set to visit.
 */
using allalor.conman.ai;

namespace allalor.conman.ai
{
    ///<summary>
    ///Verifies if the visitor has one interest point to visit
    ///</summary>
    public class AttendantHasInterestPointDependency : StateTransitionDependency {
        private Visitor visitor;

        public AttendantHasInterestPointDependency() {}

        public override bool Verify() {
            return visitor.VisitingBooth || visitor.VisitingSuperfan;
        }

        public override void Initialize(StateMachineGraph aStateMachineGraph) {
            base.Initialize(aStateMachineGraph);

            // The visitor is looked up only when none is cached, and Reset clears it so the next
            // Initialize fetches it again. A controller that is not an AttendantController makes
            // the as-cast null and the lookup throw.
            if (!visitor) {
                visitor = (aStateMachineGraph.Controller as AttendantController).Visitor;
            }
        }

        public override void Reset() {
            visitor = null;
        }
    }
}
