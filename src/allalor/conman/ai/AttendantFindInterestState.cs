/*
 * Keeps a free attendant wandering between random points and looking for something to visit each
 * time it arrives. Each arrival runs FindPointOfInterest, which tries an unvisited VIP booth, then
 * a superfan within the controller's detection radius, then a booth matching the attendant's
 * themes. When nothing is found, the attendant leaves if no unvisited, affordable Generic or Vip
 * booth remains. Otherwise the failure is counted: an eligible fan tweets once about its last
 * theme, and other attendants leave once the count passes m_WanterCountBeforeLeaving or else
 * wander on. Execute re-sends the destination when the mover's target drifts, except while the
 * tweet animation plays. Pause and Resume save and restore the target.
 */
using UnityEngine;

namespace allalor.conman.ai {
public class AttendantFindInterestState : State {
    private AttendantController controller;
    private Vector3 TargetPosition;

    /// <summary>
    /// Counts arrivals where nothing was found. It is cleared only by Reset, so it keeps growing
    /// across entries into this state.
    /// </summary>
    private int NumberOfTimesNotFindAnythingInteresting;

    /// <summary>
    /// Set once a fan has tweeted. From then on that fan takes the regular leave-or-wander path.
    /// </summary>
    private bool TweetSent;


    public AttendantFindInterestState() {
    }

    protected override void Enter() {
        if (controller == null) {
            controller = mStateMachineGraph.Controller as AttendantController;
        }
        // A path failure does not end the state. OnPathNotFound picks another random point and
        // keeps wandering.
        controller.ConventionMover.PathToDestinationNotFound += OnPathNotFound;

        TargetPosition = PositionsFinderUtility.FindRandomPositionWithinTheConvention();
        // Every destination in this state carries OnReachedTargetDestination as its arrival
        // callback, and that callback drives the whole search.
        controller.ConventionMover.SetDestination(TargetPosition, OnReachedTargetDestination);
        controller.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantWandering);
        TargetPosition = controller.ConventionMover.TargetDestination;
        controller.AnimationSystem.Play(SkinAnimations.EAnimations.Walk);
    }

    public override void Execute() {
        // The re-send is skipped while the tweet animation plays, so the attendant stays put
        // during the tweet. Otherwise it re-sends when the mover's target is 0.1 units or more
        // from the stored one.
        if (controller.AnimationSystem.CurrentAnimationData != null &&
            controller.AnimationSystem.CurrentAnimationData.Animation != SkinAnimations.EAnimations.Tweet &&
            Vector3.Distance(controller.ConventionMover.TargetDestination, TargetPosition) >= 0.1f) {
                // Switches back to Walk if any other animation is playing before the attendant
                // moves again.
                if (controller.AnimationSystem.CurrentAnimationData != null &&
                    controller.AnimationSystem.CurrentAnimationData.Animation != SkinAnimations.EAnimations.Walk) {
                    controller.AnimationSystem.Play(SkinAnimations.EAnimations.Walk);
                }
                controller.ConventionMover.SetDestination(TargetPosition, OnReachedTargetDestination);
                TargetPosition = controller.ConventionMover.TargetDestination;
        }
    }

    protected override void Exit() {
        controller.ConventionMover.PathToDestinationNotFound -= OnPathNotFound;
        // Stopping here leaves the attendant standing for whatever state comes next.
        controller.ConventionMover.StayOnPlace();
    }

    public override void Reset() {
        controller = null;
        TweetSent = false;
        NumberOfTimesNotFindAnythingInteresting = 0;
    }

    public override void Resume() {
        // Continues toward the target saved in Pause, with the same arrival callback.
        controller.ConventionMover.SetDestination(TargetPosition, OnReachedTargetDestination);
        TargetPosition = controller.ConventionMover.TargetDestination;
        controller.AnimationSystem.Play(SkinAnimations.EAnimations.Walk);
    }

    public override void Pause() {
        // Saves the mover's current target before stopping, so Resume can continue toward it.
        TargetPosition = controller.ConventionMover.TargetDestination;
        controller.ConventionMover.StayOnPlace();
    }

    /// <summary>
    /// - checks for an unvisited vip booth in the convention
    /// - otherwise looks for a superfan nearby
    /// - otherwise looks for an unvisited booth matching the attendant's theme list
    /// </summary>
    private void FindPointOfInterest() {
        //check surrounding for vip booths
        if (!FindVIP()) {
                //check surrounding for superfans
                if (!FindSuperfan(controller.SuperfanDetectionRadius)) {
                    // This is reached only when neither a VIP booth nor a superfan was found. Each
                    // Find helper assigns the Visitor's target itself when it succeeds.
                    FindBooth();
                }
        }

        //if a point of interest is found, return
        if (controller.Visitor.VisitingBooth || controller.Visitor.VisitingSuperfan) {
            // Any visit assigned above ends the search for this arrival.
            return;
        }

        //if not, check, if the wanter has any cash in wallet and there is a remaining booth in convention to spend their cash in
        if (!CheckForRemainingCashInWallet()) {
            // Leaving with WalletEmpty happens before the failure counter increases.
            controller.LeaveConvention(EJournalEntry.WalletEmpty);
            return;
        }

        //wanter cant find anything interesting, try uploading a tweet
        NumberOfTimesNotFindAnythingInteresting++;
        // A tweet needs all three conditions: the attendant is a fan, the user level reaches the
        // configured fan level, and no tweet has been sent yet.
        if (controller.Properties.IsFan && InventoryModule.Instance.UserLevel >= ConventionModule.Instance.AttendeesConfiguration.requiredLevelForFans &&
            TweetSent == false) {
            //if wanter is fan send a tweet stating they have not found an interesting booth
            ThemePoint t;
            // The last entry of FanThemeList chooses the tweet. An empty list makes this index
            // throw ArgumentOutOfRangeException.
            t = controller.Properties.FanThemeList[controller.Properties.FanThemeList.Count - 1];
            com.garrarel.conman.convention.attendee.configuration.AttendeesConfiguration attendeeConfiguration = ConventionModule.Instance.AttendeesConfiguration;
            System.Collections.Generic.List<int> tweet_id_list;
            // Example: a last theme of Horror uses noHorrorTweetIdList. A theme outside these four
            // skips the tweet and goes straight to the leave check, so TweetSent stays false.
            switch (t.Theme) {
                case EBoothTheme.Fantasy:
                    tweet_id_list = attendeeConfiguration.noFantasyTweetIdList;
                    break;
                case EBoothTheme.SciFi:
                    tweet_id_list = attendeeConfiguration.noSciFiTweetIdList;
                    break;
                case EBoothTheme.Horror:
                    tweet_id_list = attendeeConfiguration.noHorrorTweetIdList;
                    break;
                case EBoothTheme.Supers:
                    tweet_id_list = attendeeConfiguration.noHeroesTweetIdList;
                    break;
                default:
                    LeaveIfReachedMaxNoInterest();
                    return;
            }
            SendNotEnoughThemedBoothTweet(tweet_id_list);
        }
        else {
            //The wanter is a regular visitor send a leave convention message, they didn't find anything interesting to visit
            LeaveIfReachedMaxNoInterest();
        }
    }


    /// <summary>
    /// Looks at booths not yet in VisitedBooths and returns true if any is Generic or Vip and has a
    /// merchand priced at or below the current currency. Example: price 20 with 15 currency does
    /// not count.
    /// </summary>
    private bool CheckForRemainingCashInWallet() {
        //get remaining booths in convention
        System.Collections.Generic.List<BoothController> Booths = CrowdComponent.Instance.ConventionComponent.Booths.FindAll(x => !controller.Visitor.VisitedBooths.Contains(x));
        //check if any of the remaining booths have an interesting merchand
        return Booths.Exists(delegate (BoothController booth) {
            return booth.Merchand != null && booth.Merchand.UnitPrice <= controller.Wallet.m_Currency
                && (booth.BoothType == EBoothType.Generic || booth.BoothType == EBoothType.Vip);
        });
    }

        //wanter is considering taking a tweet action
        private void SendNotEnoughThemedBoothTweet(System.Collections.Generic.List<int> tweetIdList) {
            controller.ConventionMover.StayOnPlace();
            controller.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantIdle);
            // The leave-or-wander decision runs as the tweet animation's completion callback, so
            // the attendant stands idle until the tweet ends.
            controller.AnimationSystem.Play(SkinAnimations.EAnimations.Tweet, LeaveIfReachedMaxNoInterest);
            controller.TweetSender.SendTweet(tweetIdList);
            TweetSent = true;
        }

        private void LeaveIfReachedMaxNoInterest() {
            // The comparison is strict. With m_WanterCountBeforeLeaving 3, the attendant leaves on
            // the 4th fruitless arrival.
            if (NumberOfTimesNotFindAnythingInteresting > controller.m_WanterCountBeforeLeaving) {
            controller.LeaveConvention(EJournalEntry.EntertainmentUnavailable);
            }
            else {
                TargetPosition = PositionsFinderUtility.FindRandomPositionWithinTheConvention();
                controller.AnimationSystem.Play(SkinAnimations.EAnimations.Walk);
                controller.ConventionMover.SetDestination(TargetPosition, OnReachedTargetDestination);
                TargetPosition = controller.ConventionMover.TargetDestination;
            }
            // Wandering priority is set on both branches, including when leaving.
            controller.ConventionMover.SetAvoidancePriority(ENavMeshPriority.AttendantWandering);
        }

        private bool FindBooth() {
            // Entries that compare equal to null are removed before the search, so the finder
            // never receives them.
            controller.Visitor.VisitedBooths.RemoveAll(a => a == null);
            BoothController booth = controller.ConventionAssetFinder.FindBoothFromThemeList(controller.Properties.FanThemeList, controller.Visitor.VisitedBooths, controller.Wallet.m_Currency);
            // A booth that converts to false counts as no result.
            if (booth == false) {
                return false;
            }
            controller.Visitor.SetVisitingBooth(booth);
            return true;
        }

        /// <summary>
        /// The default of 1000 applies only when no radius is passed. FindPointOfInterest passes
        /// the controller's SuperfanDetectionRadius.
        /// </summary>
        private bool FindSuperfan(float maxDistance = 1000) {
            controller.Visitor.VisitedSuperfans.RemoveAll(a => a == null);
            SuperfanController superfan = controller.ConventionAssetFinder.FindSuperfan(controller.Properties.FanThemeList, controller.Visitor.VisitedSuperfans, controller.Transform.position, maxDistance);
            if (superfan == null) {
                return false;
            }
            controller.Visitor.SetVisitingSuperfan(superfan);
            return true;
        }

        private bool FindVIP() {
            // Only the visited list is passed, so unlike FindBooth no themes or currency limit the
            // VIP search.
            BoothController booth = controller.ConventionAssetFinder.FindVIPBooth(controller.Visitor.VisitedBooths);
            if (booth == false) {
                return false;
            }
            controller.Visitor.SetVisitingBooth(booth);
            return true;
        }

        private void OnReachedTargetDestination() {
            // Searching happens only when the attendant arrives with no booth or superfan
            // assigned. Otherwise it heads to a new random point.
            if (controller.Visitor.VisitingBooth == false && controller.Visitor.VisitingSuperfan == false) {
                FindPointOfInterest();
            }
            else {
                TargetPosition = PositionsFinderUtility.FindRandomPositionWithinTheConvention();
                controller.AnimationSystem.Play(SkinAnimations.EAnimations.Walk);
                controller.ConventionMover.SetDestination(TargetPosition, OnReachedTargetDestination);
                TargetPosition = controller.ConventionMover.TargetDestination;
            }
        }

        private void OnPathNotFound() {
            // Retries with a fresh random point and the same arrival callback, so repeated path
            // failures keep the attendant wandering.
            TargetPosition = PositionsFinderUtility.FindRandomPositionWithinTheConvention();
            controller.AnimationSystem.Play(SkinAnimations.EAnimations.Walk);
            controller.ConventionMover.SetDestination(TargetPosition, OnReachedTargetDestination);
            TargetPosition = controller.ConventionMover.TargetDestination;
        }
    }

}
