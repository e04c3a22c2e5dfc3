/*
 * Reacts to a vomit puddle. An attendant that is not yet nauseous becomes nauseous and stops, then
 * either tweets right away or first vomits and leaves its own puddle. The state ends from the
 * tweet animation's callback.
 */
using BelmeZa;
using SkinAnimations;
using UnityEngine;

namespace allalor.conman.ai
{
    public class AttendantSeeVomitState : State
    {
        AttendantController controller;

        public AttendantSeeVomitState() : base()
        {
        }

        protected sealed override void Enter()
        {
            if (controller == null)
            {
                controller = (AttendantController) mStateMachineGraph.Controller;
            }

            // An attendant that is already nauseous returns here without setting
            // IsStateReadyToEnd.
            if (controller.StateSystem.HasStatus(GameEnums.EStatus.Nauseous))
            {
                return;
            }

            controller.StateSystem.AddStatus(GameEnums.EStatus.Nauseous);
            controller.ConventionMover.StayOnPlace();
            controller.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantIdle);

            GameEvent5 gameEvent5 = MonoSingleton<GameEventModule>.Instance.GetFirstGameEvent<GameEvent5>();
            // Uses the active event's specialization when there is one, and the first template
            // otherwise, so tweet ids are available even without an event.
            com.garrarel.conman.gameevent.specialization.RegurgitatorGameEvent specialization = gameEvent5 != null ? gameEvent5.Specialization : MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<com.garrarel.conman.gameevent.specialization.RegurgitatorGameEvent>();

            System.Action action = () =>
            {
                controller.TweetSender.SendTweet(specialization.startTweetIdList, controller.VomitPuddleId);
                controller.AnimationSystem.Play(EAnimations.Tweet, ()=>IsStateReadyToEnd = true);
            };
            // Integer Random.Range excludes the upper bound, so the roll is 1 to 99. With
            // pukeOnContactPercentage 30, rolls of 1 to 30 vomit and rolls of 31 to 99 tweet at
            // once. With no active event the roll is skipped, which keeps gameEvent5 non-null in
            // the else branch.
            if (gameEvent5 == null || Random.Range(1, 100) > specialization.pukeOnContactPercentage)
            {
                action();
            }
            else
            {
                controller.AnimationSystem.Play(EAnimations.Vomit, action);
                var spawnVomitPuddlePosition = controller.transform.position;
                // The puddle is offset from the attendant: +0.2 x and -0.7 z when moving right,
                // otherwise -0.7 x and +0.2 z.
                if (controller.ConventionMover.NavMeshAgentController.IsMovingRight)
                {
                    spawnVomitPuddlePosition.x += 0.2f;
                    spawnVomitPuddlePosition.z -= 0.7f;
                }
                else
                {
                    spawnVomitPuddlePosition.x -= 0.7f;
                    spawnVomitPuddlePosition.z += 0.2f;
                }

                gameEvent5.InstantiateVomitGameObject(spawnVomitPuddlePosition);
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
