/*
 * Makes an attendant near a smelly garbage bin leave the convention annoyed, stand still and
 * tweet. The tweet animation ends the state whether or not a tweet was sent.
 */
using BelmeZa;
using SkinAnimations;
using UnityEngine;

namespace allalor.conman.ai
{
    public class AttendantSmellFoulOdorState : State
    {
        AttendantController controller;

        public AttendantSmellFoulOdorState() : base()
        {
        }

        protected sealed override void Enter()
        {
            if (controller == null)
            {
                controller = (mStateMachineGraph.Controller as AttendantController);
            }

            controller.LeaveConvention(EJournalEntry.SmellFoulOdor);
            controller.ConventionMover.StayOnPlace();
            controller.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantIdle);
            controller.StateSystem.AddStatus(GameEnums.EStatus.Annoyed);

            // Searches all floor objects for the attendant's GarbageBinId. Without a match or a
            // template no tweet is sent, and a template that is found is cast to GarbageBinBooth.
            ConventionFloorObject floorObject = MonoSingleton<ConventionEditorModule>.Instance.ConventionFloorObjectList.Find(x => x.UniqueId == controller.GarbageBinId);
            if (floorObject != null && floorObject.Template != null)
            {
                var booth = (com.garrarel.conman.booth.type.GarbageBinBooth)floorObject.Template;
                controller.TweetSender.SendTweet(booth.tweetIdList, controller.Properties, controller.GarbageBinId);
            }
            controller.AnimationSystem.Play(EAnimations.Tweet, () => IsStateReadyToEnd = true);
        }

        public sealed override void Execute()
        {
        }

        protected sealed override void Exit()
        {
        }

        public sealed override void Reset()
        {
            controller = null;
        }
    }
}
