using System;
using System.Collections.Generic;
using BelmeZa;
using com.garrarel.conman.tweet.configuration;

/// <summary>
/// The convention's social feed: the tweets sent by attendants, superfans, staff and the convention
/// account (oldest first), saved in the save state. A new tweet moves the convention's hype by its
/// hype value and waits in the notification list until the feed is opened. An exclusive tweet sent
/// again is not repeated: the one already in the feed is retweeted and bumped to the top. A reply
/// (the player solved the issue) is linked to the tweet it answers.
/// </summary>
public class TweetModule : AbstractModule<TweetModule>
{
    public TweetConfiguration Configuration { get; private set; }

    public List<Tweet> CurrentTweetList { get; private set; } = new List<Tweet>();

    /// <summary>
    /// Tweets added since the feed was last opened.
    /// </summary>
    public List<Tweet> TweetNotificationList { get; private set; } = new List<Tweet>();

    public event Action<Tweet> TweetAdded;
    public event Action<Tweet> TweetRetweeted;
    public event Action<Tweet> TweetBumped;
    public event Action<Tweet, Tweet> TweetReplied;

    private readonly Dictionary<int, com.garrarel.conman.tweet.type.Tweet> mTemplateById = new Dictionary<int, com.garrarel.conman.tweet.type.Tweet>();
    private List<TweetData> mSaveData;

    #region Module
    protected override void OnModuleReady()
    {
        SaveModule.Instance.SaveStateLoaded += OnSaveStateLoaded;
        OnTemplateFilesUpdated();
    }

    protected override void Destroy()
    {
        if (SaveModule.IsInstantiated)
        {
            SaveModule.Instance.SaveStateLoaded -= OnSaveStateLoaded;
        }
    }

    protected override void OnTemplateFilesUpdated()
    {
        Configuration = MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<TweetConfiguration>();

        mTemplateById.Clear();
        foreach (var lTemplate in MonoSingleton<TemplateManager>.Instance.GetTemplateList<com.garrarel.conman.tweet.type.Tweet>())
        {
            if (lTemplate.enabled)
            {
                mTemplateById[lTemplate.referenceId] = lTemplate;
            }
        }

        if (SaveModule.Instance.IsSaveStateLoaded)
        {
            OnSaveStateLoaded(SaveModule.Instance.ActiveSaveState);
        }
    }

    /// <summary>
    /// Rebuilds the feed from the saved tweets; tweets whose template is gone are dropped.
    /// </summary>
    private void OnSaveStateLoaded(GenericSaveState aSaveState)
    {
        if (aSaveState.TweetList == null)
        {
            aSaveState.TweetList = new List<TweetData>();
        }

        mSaveData = aSaveState.TweetList;
        ClearFeed();
        mSaveData.RemoveAll(aData => !mTemplateById.ContainsKey(aData.ReferenceIdentifier));

        foreach (TweetData lData in mSaveData)
        {
            AddToFeed(new Tweet(lData));
        }
    }

    protected override void OnSaveStateUnloaded()
    {
        mSaveData = null;
        ClearFeed();
    }
    #endregion

    #region Templates
    public com.garrarel.conman.tweet.type.Tweet GetTweetTemplate(int aReferenceIdentifier)
    {
        com.garrarel.conman.tweet.type.Tweet lTemplate;
        return mTemplateById.TryGetValue(aReferenceIdentifier, out lTemplate) ? lTemplate : null;
    }

    /// <summary>
    /// The tweet of the feed with this unique id (the tweet a reply answers), or null.
    /// </summary>
    public Tweet GetParentTweet(int aUniqueId)
    {
        return CurrentTweetList.Find(aTweet => aTweet.Data.UniqueId == aUniqueId);
    }
    #endregion

    #region Feed
    /// <summary>
    /// Posts a tweet. An exclusive tweet already in the feed (same template and target) is
    /// retweeted and bumped instead. Returns the tweet that is in the feed.
    /// </summary>
    public Tweet AddTweet(Tweet aTweet)
    {
        if (aTweet == null || aTweet.Template == null)
        {
            return null;
        }

        if (aTweet.Exclusive)
        {
            Tweet lExisting = CurrentTweetList.Find(aOther => aOther.Template == aTweet.Template && aOther.TargetUniqueId == aTweet.TargetUniqueId);
            if (lExisting != null)
            {
                Retweet(lExisting);
                return lExisting;
            }
        }

        Post(aTweet);

        if (TweetAdded != null)
        {
            TweetAdded(aTweet);
        }

        return aTweet;
    }

    /// <summary>
    /// Answers the latest unanswered tweet of the same type about the same target (the player
    /// solved what it complained about). Returns false when there is none.
    /// </summary>
    public bool AddReply(Tweet aReply)
    {
        if (aReply == null || aReply.Template == null)
        {
            return false;
        }

        Tweet lOriginal = CurrentTweetList.FindLast(aTweet => aTweet.ParentTweet == null && aTweet.Type == aReply.Type && aTweet.TargetUniqueId == aReply.TargetUniqueId && !IsReplied(aTweet));
        if (lOriginal == null)
        {
            return false;
        }

        Post(aReply);
        lOriginal.Reply(aReply);
        return true;
    }

    public bool TweetHasNotification(Tweet aTweet)
    {
        return TweetNotificationList.Contains(aTweet);
    }

    /// <summary>
    /// The feed was opened: every tweet counts as read.
    /// </summary>
    public void ClearTweetNotification()
    {
        TweetNotificationList.Clear();
    }

    private bool IsReplied(Tweet aTweet)
    {
        return CurrentTweetList.Exists(aOther => aOther.ParentTweet == aTweet);
    }

    private void Retweet(Tweet aTweet)
    {
        aTweet.RetweetCount++;

        // Bumped: moves to the newest end of the feed.
        CurrentTweetList.Remove(aTweet);
        CurrentTweetList.Add(aTweet);
        if (mSaveData != null && mSaveData.Remove(aTweet.Data))
        {
            mSaveData.Add(aTweet.Data);
        }

        if (!TweetNotificationList.Contains(aTweet))
        {
            TweetNotificationList.Add(aTweet);
        }

        if (TweetRetweeted != null)
        {
            TweetRetweeted(aTweet);
        }

        if (TweetBumped != null)
        {
            TweetBumped(aTweet);
        }
    }

    private void Post(Tweet aTweet)
    {
        AddToFeed(aTweet);
        TweetNotificationList.Add(aTweet);

        if (mSaveData != null)
        {
            mSaveData.Add(aTweet.Data);
            TrimSaveData();
        }

        if (aTweet.HypeValue != 0f && MonoSingleton<ConventionModule>.IsInstantiated)
        {
            MonoSingleton<ConventionModule>.Instance.AffectHype(aTweet.HypeValue);
        }
    }

    private void AddToFeed(Tweet aTweet)
    {
        CurrentTweetList.Add(aTweet);
        aTweet.Replied += OnTweetReplied;
    }

    private void ClearFeed()
    {
        foreach (Tweet lTweet in CurrentTweetList)
        {
            lTweet.Replied -= OnTweetReplied;
        }

        CurrentTweetList.Clear();
        TweetNotificationList.Clear();
    }

    /// <summary>
    /// Only the newest tweetsSavedOnDevice tweets are kept on the device; persistent tweets stay.
    /// </summary>
    private void TrimSaveData()
    {
        int lMaximum = Configuration != null ? Configuration.tweetsSavedOnDevice : 0;
        for (int i = 0; lMaximum > 0 && mSaveData.Count > lMaximum && i < mSaveData.Count;)
        {
            com.garrarel.conman.tweet.type.Tweet lTemplate = GetTweetTemplate(mSaveData[i].ReferenceIdentifier);
            if (lTemplate != null && lTemplate.persistant)
            {
                i++;
                continue;
            }

            mSaveData.RemoveAt(i);
        }
    }

    private void OnTweetReplied(Tweet aOriginal, Tweet aReply)
    {
        if (TweetReplied != null)
        {
            TweetReplied(aOriginal, aReply);
        }
    }
    #endregion
}
