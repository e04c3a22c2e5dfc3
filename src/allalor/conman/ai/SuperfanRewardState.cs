/*
 * Grants the superfan a collectable reward from the template's loot tables when there are any,
 * then runs TweetPictureMaxReached. That step consumes a picture, sends a reward tweet, and plays
 * the Tweet animation with a positive-tweet bubble. The state ends with the picture status set to
 * Cooldown, either once the animation finishes or at once in building mode.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using allalor.conman.ai;

namespace allalor.conman.ai
{
    public class SuperfanRewardState : VirtualWanderState
    {
        private SuperfanController mSuperfan;
        
        protected override void Enter()
        {
            base.Enter();

            mSuperfan = (SuperfanController) mStateMachineGraph.Controller;
            mSuperfan.GetComponent<VisitorsSystem>().enabled = false;
            mSuperfan.ConventionMover.SetAvoidancePriority(ENavMeshPriority.SuperfanWandering);
            
            List<int> lootTableList = mSuperfan.Superfan.Template.collectionLootTableList;
            // A null or empty loot table list skips the reward and runs the tweet step at once.
            // Otherwise that step is passed as the callback for after the reward.
            if (lootTableList != null && (0 < lootTableList.Count))
            {
                mSuperfan.RewardSystem.AddCollectableReward(lootTableList, TweetPictureMaxReached);
            }
            else
            {
                TweetPictureMaxReached();
            }
        }
            
        private void TweetPictureMaxReached()
        {
            mSuperfan.ConventionMover.StayOnPlace();
            mSuperfan.ConventionMover.SetAvoidancePriority(ENavMeshPriority.SuperfanIdle);
            // Consumes a picture from both the controller's PictureCollector and the superfan's
            // PictureCollection.
            mSuperfan.PictureCollector.ConsumePicture();
            mSuperfan.Superfan.PictureCollection.ConsumePicture();
            mSuperfan.TweetSender.SendTweet(
                mSuperfan.Superfan.Template.collectionTweetIdList,
                (int) mSuperfan.Superfan.Id,
                mSuperfan.Superfan.PictureCollection.RewardTweetValue);

            // In building mode the state ends straight away, without the Tweet animation or the
            // bubble.
            if (MonoSingleton<ConventionEditorModule>.Instance.IsInBuildingMode)
            {
                mSuperfan.PictureStatus = SuperfanPictureDependency.EPictureStatus.Cooldown;
                IsStateReadyToEnd = true;
                return;
            }

            // The state only ends when the animation callback fires.
            mSuperfan.AnimationSystem.Play(SkinAnimations.EAnimations.Tweet, delegate
            {
                mSuperfan.PictureStatus = SuperfanPictureDependency.EPictureStatus.Cooldown;
                IsStateReadyToEnd = true;
            });
            mSuperfan.BubblesSystem.QueueBubble(EBubbleType.PositiveTweet);
        }
        
        public override void Execute()
        {
            
        }
        
        protected override void Exit()
        {
        }
        
    } // end of class
} // end of namespace
