/*
 * Waits for the staff member currently assigned TaskType to complete it. Initialize takes the
 * first staff in StaffList with that task and subscribes to its OnTaskCompleted event, or
 * satisfies the step at once when none has it. The handler and Cease both unsubscribe.
 */
using UnityEngine;

namespace Allalor.ConMan.Tutorial
{
    public class TaskEndedDependency : TutorialDependency
    {
        public ETasks TaskType;

        private AbstractStaffController mTargetStaff;

        protected override void Initialize()
        {
            // Only staff whose assigned task is set and whose byte referenceId equals TaskType
            // qualify; any later reassignment is not tracked.
            mTargetStaff = CrowdComponent.Instance.StaffList.Find(s => s.TaskSystem.AssignedTask != null && s.TaskSystem.AssignedTask.referenceId == (byte)TaskType);
            if (mTargetStaff == null)
            {
                mIsSatisfied = true; // no target set, we just let it go through
            }
            else
            {
                mTargetStaff.OnTaskCompleted += OnTaskCompleted;
            }
        }

        public override void Cease()
        {
            // Removing a handler that OnTaskCompleted already removed leaves the event unchanged.
            if(mTargetStaff)
            {
                mTargetStaff.OnTaskCompleted -= OnTaskCompleted;
            }
        }

        void OnTaskCompleted()
        {
            // Unsubscribes at once so that a later completion by the same staff cannot call this
            // again.
            if(mTargetStaff != null)
            {
                mTargetStaff.OnTaskCompleted -= OnTaskCompleted;
            }
            mIsSatisfied = true;
        }
    }
}
