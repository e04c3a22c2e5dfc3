/*
 * A tutorial step that waits until at least one attendee exists, picks one at random and has it
 * send the configured tweet. It attaches the garbage bin booth's floor object when one exists, and
 * the step is satisfied once the tweet is sent. The coroutine runs on the TutorialModule
 * singleton, so Cease stops it there.
 */
using System.Collections;
using UnityEngine;


namespace Allalor.ConMan.Tutorial
{
    public class AttendantSendTweetDependency : TutorialDependency
    {
        public bool LeaveConventionAfterTweet = false;

        public int TweetID;
        
        private Coroutine WaitForAttendantCoroutine;

        protected override void Initialize()
        {
            WaitForAttendantCoroutine = BelmeZa.MonoSingleton<TutorialModule>.Instance.StartCoroutine(AwaitTargetAttendant());
        }

        public override void Cease()
        {
            if (WaitForAttendantCoroutine != null)
            {
                BelmeZa.MonoSingleton<TutorialModule>.Instance.StopCoroutine(WaitForAttendantCoroutine);
                WaitForAttendantCoroutine = null;
            }
        }

        private IEnumerator AwaitTargetAttendant()
        {
            // Polls once per frame until the attendance count becomes non-zero.
            while (CrowdComponent.Instance.AttendenceCount == 0)
            {
                yield return null;
            }

            AttendantController attendant = CrowdComponent.Instance.Attendees.Random<AttendantController>();
            //  Finds Trash Bin
            BoothController garbageBin = ConventionComponent.Instance.Booths.Find(
            delegate(BoothController booth) { return booth.BoothType ==  EBoothType.GarbageBin; });

            if (garbageBin != null)
            {
                // The tweet carries the bin's floor-object id; without a bin, it is sent with no
                // target.
                attendant.TweetSender.SendTweet(TweetID, garbageBin.FloorObject.UniqueId);
            }
            else
            {
                attendant.TweetSender.SendTweet(TweetID);
            }
            
            // Set only after the tweet is sent; stopping the coroutine earlier leaves the step
            // unsatisfied.
            mIsSatisfied = true;
        }
    }
}
