/*
 * Shows the tweet feed as a virtual scroll list with the newest tweet at index 0. When the model
 * is ready, it preloads both row prefabs and builds the list from the most recent tweets, up to
 * the configured limit. After that it follows TweetModule events to add, refresh, replace and
 * reorder rows. Each entry's look-up callback is nulled before the entry is removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class TweeterFeedPopupView : BasePopupView
{

  #region Fields

  public ButtonIgloo m_CloseButton;
  public Text m_TitleLabel;

  public VirtualScrollList m_ScrollList;

  public RData m_OriginalScrollItemRData;
  public RData m_ReplyScrollItemRData;

  #endregion

  #region Properties

  TweeterFeedPopupController Controller
  {
    get
    {
      return (TweeterFeedPopupController) mController;
    }
  }

  #endregion

  #region MVC
  
  public override void OnModelInitialized(BaseModel aModel)
  {

  }

  public override void OnModelReady(BaseModel aModel)
  {
    StartCoroutine(LoadRData());
  }

  IEnumerator LoadRData()
  {
    // Waits until both row prefabs are loaded before any item is added.
    yield return m_ScrollList.PreloadRData(new List<RData>()
    { 
      m_OriginalScrollItemRData,
      m_ReplyScrollItemRData
    });

    CreateScrollItemViewList();
  }

  public override void OnModelUpdated(BaseModel aModel)
  {

  }

  protected override void Destroy()
  {
    ClearScrollList();
  }

  protected override void Localize()
  {
    m_TitleLabel.text = EUiStringId.GetString(EUiStringId.Conmunity_Title);
  }

  protected override void OnStart()
  {

  }

  void CreateScrollItemViewList()
  {
    ClearScrollList();

    // Keeps only the newest tweetsDisplayedInFeed tweets. For example, 30 tweets with a limit of
    // 10 start at index 20, and fewer tweets than the limit start at 0.
    int oldestTweetIndex = Mathf.Max(0, MonoSingleton<TweetModule>.Instance.CurrentTweetList.Count - MonoSingleton<TweetModule>.Instance.Configuration.tweetsDisplayedInFeed);

    // Goes from oldest to newest, and each tweet is inserted at 0, so the newest ends up at the
    // top.
    for (int i = oldestTweetIndex, cnt = MonoSingleton<TweetModule>.Instance.CurrentTweetList.Count; i < cnt; i++)
    {
      Tweet tweet = MonoSingleton<TweetModule>.Instance.CurrentTweetList[i];

      // With no look-up action the callback is null, which leaves that row's look-up buttons
      // non-interactable.
      Action<Tweet> onLookUpButtonClicked = TweetLookUpUtil.TweetSubjectHasLookUpAction(tweet) ? Controller.OnLookUpButtonClicked : null;

      // Tweets with a parent use the reply prefab, and all others use the original prefab.
      m_ScrollList.AddItemAt(new TweeterFeedScrollEntry(tweet.ParentTweet != null ? m_ReplyScrollItemRData : m_OriginalScrollItemRData, tweet, onLookUpButtonClicked), 0);
    }
  }

  void ClearScrollList()
  {
    m_ScrollList.GetMetaDataList().ForEach(delegate(IVirtualScrollItemMetaData metaData) 
      {
        ((TweeterFeedScrollEntry)metaData.Entry).LookUpButtonClicked = null;
        m_ScrollList.RemoveItem(metaData.Entry);
      }
    );
  }

  IVirtualScrollItemMetaData GetMetaData(Tweet aTweet)
  {
    return m_ScrollList.GetMetaDataList().Find(delegate(IVirtualScrollItemMetaData metaData)
      {
        return ((Tweet)metaData.Data) == aTweet;
      }
    );
  }

  /// <summary>
  /// Removes at most one item, the last and oldest. It is therefore called after each single
  /// insertion.
  /// </summary>
  void TruncateOverflowingTweet()
  {
    if (m_ScrollList.Count <= MonoSingleton<TweetModule>.Instance.Configuration.tweetsDisplayedInFeed)
    {
      return;
    }

    IVirtualScrollItemMetaData oldestTweetMetaData = m_ScrollList.GetItemAt(m_ScrollList.Count - 1);

    ((TweeterFeedScrollEntry)oldestTweetMetaData.Entry).LookUpButtonClicked = null;
    m_ScrollList.RemoveItem(oldestTweetMetaData.Entry);
  }

  protected override void RegisterEvents()
  {
    m_CloseButton.onClick.AddListener(Controller.OnCloseButtonClicked);

    MonoSingleton<TweetModule>.Instance.TweetAdded += OnTweetAdded;
    MonoSingleton<TweetModule>.Instance.TweetRetweeted += OnTweetRetweeted;
    MonoSingleton<TweetModule>.Instance.TweetReplied += OnTweetReplied;
    MonoSingleton<TweetModule>.Instance.TweetBumped += OnTweetBumped;
  }

  protected override void UnregisterEvents()
  {
    m_CloseButton.onClick.RemoveListener(Controller.OnCloseButtonClicked);

    // Skips unsubscribing from the tweet events when TweetModule has no instance.
    if (!MonoSingleton<TweetModule>.IsInstantiated)
    {
      return;
    }

    MonoSingleton<TweetModule>.Instance.TweetAdded -= OnTweetAdded;
    MonoSingleton<TweetModule>.Instance.TweetRetweeted -= OnTweetRetweeted;
    MonoSingleton<TweetModule>.Instance.TweetReplied -= OnTweetReplied;
    MonoSingleton<TweetModule>.Instance.TweetBumped -= OnTweetBumped;
  }

  void OnTweetAdded(Tweet aTweet)
  {
    // New tweets always get the original prefab and the controller's look-up callback. The initial
    // build, by contrast, checks TweetSubjectHasLookUpAction.
    m_ScrollList.AddItemAt(new TweeterFeedScrollEntry(m_OriginalScrollItemRData, aTweet, Controller.OnLookUpButtonClicked), 0);

    TruncateOverflowingTweet();
  }

  void OnTweetRetweeted(Tweet aTweet)
  {
    // Reply rows have no retweet counter, so only original tweets are refreshed. They are
    // refreshed only if their row currently has a target to update.
    if (aTweet.ParentTweet != null)
    {
      return;
    }

    IVirtualScrollItemMetaData metaData = GetMetaData(aTweet);

    if (metaData != null && metaData.Target != null)
    {
      ((OriginalTweeterFeedScrollItem)metaData.Target).RefreshRetweetCount();
    }
  }

  void OnTweetReplied(Tweet aOriginal, Tweet aReply)
  {
    // The row of the replied-to tweet is removed, and the reply, which shows its parent, is added
    // at the top in its place.
    IVirtualScrollItemMetaData oldMetaData = GetMetaData(aOriginal);

    if (oldMetaData != null)
    {
      ((TweeterFeedScrollEntry)oldMetaData.Entry).LookUpButtonClicked = null;
      m_ScrollList.RemoveItem(oldMetaData.Entry);
    }

    m_ScrollList.AddItemAt(new TweeterFeedScrollEntry(m_ReplyScrollItemRData, aReply, Controller.OnLookUpButtonClicked), 0);

    TruncateOverflowingTweet();
  }

  void OnTweetBumped(Tweet aTweet)
  {
    IVirtualScrollItemMetaData metaData = GetMetaData(aTweet);

    // A bumped tweet that is not in the feed is ignored.
    if (metaData == null)
    {
      return;
    }

    // Remove and readd to put it at the front of the list
    m_ScrollList.RemoveItem(metaData.Entry);
    m_ScrollList.AddItemAt(metaData.Entry, 0); // Index zero = Start of the list
  }

  #endregion

}
