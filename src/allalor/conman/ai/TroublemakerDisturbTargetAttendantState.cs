/*
 * Makes one disturbance attempt on entering, then clears the target. Execute and Exit do nothing,
 * and Reset clears the cached controller.
 */
using UnityEngine;
using allalor.conman.ai;

namespace allalor.conman.ai
{
    public class TroublemakerDisturbTargetAttendantState : State
    {
        private TroubleMakerController controller;

        protected override void Enter()
        {
            if (controller == null)
            {
                controller = mStateMachineGraph.Controller as TroubleMakerController;
            }
            
            DisturbAttendant();
        }
        
        public override void Execute()
        {
            
        }
        
        protected override void Exit()
        {
            
        }
        
        public override void Reset()
        {
            controller = null;
        }
        
        public void DisturbAttendant()
        {
            // A troublemaker that is a task target uses the assigned chance instead of the normal
            // one.
            float chance = controller.IsTaskTarget
                ? controller.NormalizedAssignedChanceToDisturb
                : controller.NormalizedChanceToDisturb;
            // Random.value lies in [0,1], so a chance of 0.3 disturbs about 30% of the time and a
            // chance of 1 always does. A null target never disturbs.
            if ((controller.AttendantToDisturb != null) && (Random.value <= chance))
            {
                controller.AttendantToDisturb.GetDisturbed(controller);
            }
            
            // Clears the target whether or not the roll succeeded.
            controller.UntargetAttendantToDisturb();
        }
    } // end of class
} // end of namespace
