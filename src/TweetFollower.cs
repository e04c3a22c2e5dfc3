/*
 * Keeps the tweets an attendant follows and re-raises each one's Replied event as TweetReplied.
 * Unfollowing unsubscribes without any notice. Leaving the convention or being destroyed cancels
 * every followed tweet, which unsubscribes it and raises TweetReplyCancelled.
 */
using com.garrarel.conman.convention.attendee.configuration;
using com.garrarel.conman.gameevent.specialization;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TweetFollower : MonoBehaviour, IAttendantComponent
{
    public event Action<Tweet, Tweet> TweetReplied;

    public event Action<Tweet> TweetReplyCancelled;

    private readonly List<Tweet> mFollowedTweetList = new List<Tweet>();

    private void OnDestroy()
    {
        // Iterates over a copy because CancelTweetReply removes items from the list, and
        // List.ForEach does not allow that during iteration.
        new List<Tweet>(mFollowedTweetList).ForEach(CancelTweetReply);
    }

    public void FollowTweet(Tweet aTweet)
    {
        // Following the same tweet twice adds it twice and subscribes twice, so each of its
        // replies is forwarded twice.
        mFollowedTweetList.Add(aTweet);
        aTweet.Replied += OnTweetReplied;
    }

    public void UnfollowTweet(Tweet aTweet)
    {
        aTweet.Replied -= OnTweetReplied;
        mFollowedTweetList.Remove(aTweet);
    }

    private void CancelTweetReply(Tweet aTweet)
    {
        aTweet.Replied -= OnTweetReplied;
        mFollowedTweetList.Remove(aTweet);
        RaiseTweetReplyCancelled(aTweet);
    }

    private void OnTweetReplied(Tweet aOriginal, Tweet aReply)
    {
        RaiseTweetReplied(aOriginal, aReply);
    }

    private void RaiseTweetReplied(Tweet aOriginal, Tweet aReply)
    {
        if (TweetReplied != null)
            TweetReplied(aOriginal, aReply);
    }

    private void RaiseTweetReplyCancelled(Tweet aTweet)
    {
        if (TweetReplyCancelled != null)
            TweetReplyCancelled(aTweet);
    }

    public void OnEnterConvention(com.garrarel.conman.convention.attendee.configuration.AttendeesConfiguration aConfiguration, AttendantController aController = null)
    {
    }

    public void OnLeaveConvention()
    {
        new List<Tweet>(mFollowedTweetList).ForEach(CancelTweetReply);
    }

    public void OnFeaverModeStarted()
    {
    }

    public void OnFeaverModeEnded()
    {
    }
}
