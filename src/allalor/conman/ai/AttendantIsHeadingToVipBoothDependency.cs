/*
 * True when the attendant's Visitor is visiting a VIP booth; the Visitor is cached at Initialize
 * and cleared by Reset.
 */
namespace allalor.conman.ai
{
	public class AttendantIsHeadingToVIPBoothDependency : StateTransitionDependency
	{
		private Visitor visitor;

		public override bool Verify()
		{
			return visitor.VisitingBooth && visitor.VisitingBooth.IsVipBooth;
		}

		public override void Initialize(StateMachineGraph aStateMachineGraph)
		{
			base.Initialize(aStateMachineGraph);

			if (visitor == null)
			{
				// Cast requires the graph's controller to be an AttendantController.
				visitor = ((AttendantController)mStateMachineGraph.Controller).Visitor;
			}
		}

		public override void Reset()
		{
			visitor = null;
		}
	}
}
