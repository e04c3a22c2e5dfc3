/*
 * Throws an attendant away from the alien that hit it, then sends it out of the convention. Enter
 * stops asset detection and facing updates, adds the Scared status, plays the thrown-in-air
 * animation and moves the attendant away from the enemy. When the throw animation ends, the land
 * animation plays. Landing stops the attendant, restores facing, adds Panic, and then leaves at
 * once if the enemy group is defeated. Otherwise the attendant tweets first and leaves when the
 * tweet animation finishes. Resume goes straight to the landing step.
 */
using UnityEngine;

namespace allalor.conman.ai
{
    public class AttendantHitByAlienState : State
    {
        private AttendantController mController;
        private EnemyGroup mEnemyGroup;

        public AttendantHitByAlienState()
        {
        }

        protected override void Enter()
        {
            if (mController == null)
            {
                mController = (AttendantController)mStateMachineGraph.Controller;
            }

            // The group is cached at entry, and the landing step reads its defeat flag and
            // specialization from this cached copy.
            mEnemyGroup = mController.Enemy.Group;
            mController.ConventionAssetDetector.IsDetecting = false;
            mController.AnimationSystem.IsFacingDirectionUpdated = false;
            mController.StateSystem.AddStatus(GameEnums.EStatus.Scared);
            Vector3 vectorToTarget = mController.Enemy == null ? Vector3.zero : (mController.Enemy.transform.position - mController.transform.position);
            // Takes the direction from the enemy to the attendant and scales it by positive
            // infinity, giving a destination with unbounded components pointing away from the
            // enemy.
            Vector3 dir = (-(vectorToTarget).normalized * float.PositiveInfinity) + mController.transform.position;
            mController.AnimationSystem.Play(SkinAnimations.EAnimations.AttendantThrownInAir, OnAttendantThrown);
            mController.ConventionMover.SetDestination(dir);
            // Leaving priority applies only while the attendant is thrown. Landing switches it
            // back to idle.
            mController.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantLeaving);
        }

        public override void Execute()
        {
        }

        override protected void Exit()
        {            
        }

        public override void Reset()
        {
            mController = null;
        }

        public override void Resume()
        {
            // Resuming skips the throw and land animations and runs the landing step directly.
            OnAttendantLanded();
        }

        private void OnAttendantThrown()
        {
            mController.AnimationSystem.Play(SkinAnimations.EAnimations.AttendantThrownLand, OnAttendantLanded);
        }

        private void OnAttendantLanded()
        {
            mController.ConventionMover.StayOnPlace();
            mController.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantIdle);
            mController.AnimationSystem.IsFacingDirectionUpdated = true;
            mController.StateSystem.AddStatus(GameEnums.EStatus.Panic);

            // With the group defeated, the attendant leaves without tweeting.
            if (mEnemyGroup.GroupIsDefeated == true)
            {
                Leave();
                return;
            }

            mController.AnimationSystem.Play(SkinAnimations.EAnimations.Tweet, OnFinishedTweeting);

            // The tweet animation plays either way, but a tweet is sent only when the group has a
            // specialization.
            if (mEnemyGroup.AlienSpecialization != null)
            {
                mController.TweetSender.SendTweet(mEnemyGroup.AlienSpecialization.startTweetIdList, mEnemyGroup.UniqueId);
            }
        }

        private void OnFinishedTweeting()
        {
            Leave();
        }

        private void Leave()
        {
            // Both the defeated path and the tweet-finished path end here, logging HitByAlien and
            // marking the state ready to end.
            mController.LeaveConvention(EJournalEntry.HitByAlien);
            IsStateReadyToEnd = true;
        }
    }
}
