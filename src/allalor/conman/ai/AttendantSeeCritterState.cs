/*
 * Makes an attendant that noticed critters panic, stand still, leave the convention with a critter
 * journal entry and tweet about it. The state ends when the tweet animation finishes; Execute and
 * Exit do nothing.
 */
using BelmeZa;
using SkinAnimations;
using UnityEngine;

namespace allalor.conman.ai
{
    public class AttendantSeeCritterState : State
    {
        AttendantController controller;
        public AttendantSeeCritterState() : base()
        {
        }

        protected sealed override void Enter()
        {
            if (controller == null)
            {
                controller = (mStateMachineGraph.Controller as AttendantController);
            }

            controller.StateSystem.AddStatus(GameEnums.EStatus.Panic);
            controller.ConventionMover.StayOnPlace();
            controller.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantIdle);
            controller.LeaveConvention(EJournalEntry.DetectedCritters);

            controller.AnimationSystem.Play(EAnimations.Tweet, () => IsStateReadyToEnd = true);
            // Looks for the garbage bin whose floor object id matches the attendant's
            // GarbageBinId. If none matches, no tweet is sent, but the animation still ends the
            // state.
            GarbageBin critterBooth = MonoSingleton<ConventionEditorModule>.Instance.TrashCanObjectList.Find(x => x.FloorObject.UniqueId == controller.GarbageBinId);
            if (critterBooth != null)
            {
                // The bin's template points to a critters game event template, and that template's
                // specialization holds the start tweet ids sent here.
                var garbageBinBooth = (com.garrarel.conman.booth.type.GarbageBinBooth)critterBooth.Template;
                com.garrarel.conman.gameevent.type.GameEvent gameEvent = MonoSingleton<TemplateManager>.Instance.GetTemplate<com.garrarel.conman.gameevent.type.GameEvent>(garbageBinBooth.crittersGameEvent);
                var critterSpecialization = MonoSingleton<TemplateManager>.Instance.GetTemplate<com.garrarel.conman.gameevent.specialization.CrittersGameEvent>(gameEvent.specializationId);
                controller.TweetSender.SendTweet(critterSpecialization.startTweetIdList, controller.Properties, controller.GarbageBinId);
            }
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
