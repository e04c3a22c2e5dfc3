using System;
using System.Collections.Generic;
using allalor.localization.driver.messaging;
using BelmeZa;
using UnityEngine;

/// <summary>
/// Lets a character (attendant, superfan, staff, the convention account...) post in the feed:
/// SendTweet posts one tweet picked at random from a list of templates, SendReply answers the
/// matching unanswered tweet. The author's name comes from AuthorNameLocalizationId; without it the
/// tweet picks its author from its type (a random attendee name for attendants' complaints).
/// </summary>
public class TweetSender : MonoBehaviour
{
    public LocalizationId AuthorNameLocalizationId { get; set; }

    /// <summary>
    /// Raised with the tweet as it is in the feed (the retweeted one for an exclusive tweet).
    /// </summary>
    public event Action<Tweet> TweetSent;

    public void SendTweet(List<int> aTweetIdList, int aTargetUniqueId = 0, int aRetweet = 0)
    {
        if (aTweetIdList == null || aTweetIdList.Count == 0)
        {
            return;
        }

        SendTweet(aTweetIdList.Random(), aTargetUniqueId, aRetweet);
    }

    /// <summary>
    /// An attendant's tweet: the author is one of the attendees (chosen by the tweet).
    /// </summary>
    public void SendTweet(List<int> aTweetIdList, AttendantProperties aAttendant, int aTargetUniqueId = 0)
    {
        SendTweet(aTweetIdList, aTargetUniqueId);
    }

    public void SendTweet(int aTweetId, int aTargetUniqueId = 0, int aRetweet = 0)
    {
        Tweet lTweet = CreateTweet(aTweetId, aTargetUniqueId, aRetweet);
        if (lTweet == null)
        {
            return;
        }

        lTweet = MonoSingleton<TweetModule>.Instance.AddTweet(lTweet);
        RaiseTweetSent(lTweet);
    }

    /// <summary>
    /// Answers the latest unanswered tweet of the reply's type about aTargetUniqueId; nothing is
    /// posted when there is none.
    /// </summary>
    public void SendReply(List<int> aTweetIdList, int aTargetUniqueId)
    {
        if (aTweetIdList == null || aTweetIdList.Count == 0)
        {
            return;
        }

        Tweet lReply = CreateTweet(aTweetIdList.Random(), aTargetUniqueId, 0);
        if (lReply != null && MonoSingleton<TweetModule>.Instance.AddReply(lReply))
        {
            RaiseTweetSent(lReply);
        }
    }

    private Tweet CreateTweet(int aTweetId, int aTargetUniqueId, int aRetweet)
    {
        var lTemplate = MonoSingleton<TweetModule>.Instance.GetTweetTemplate(aTweetId);
        if (lTemplate == null)
        {
            Debug.LogWarning("TweetSender: no tweet template " + aTweetId);
            return null;
        }

        return new Tweet(lTemplate, AuthorNameLocalizationId, aTargetUniqueId, aRetweet);
    }

    private void RaiseTweetSent(Tweet aTweet)
    {
        if (aTweet != null && TweetSent != null)
        {
            TweetSent(aTweet);
        }
    }

    private void OnDestroy()
    {
        TweetSent = null;
    }
}
