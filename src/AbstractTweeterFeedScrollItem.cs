/*
 * Base row for one tweet in a virtual scroll list. UnPool binds the row: it reads the tweet and
 * entry from the metadata, fills author and message, sets the feedback and notification visuals,
 * and registers with the update manager. The first OnUpdate after that unregisters again and
 * reports the row's size to the metadata. Subclasses add button listeners through RegisterEvents
 * and UnregisterEvents, which run on unpool, pool and destroy.
 */
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class AbstractTweeterFeedScrollItem : VirtualScrollItem, IUpdatable
{

  #region Fields

  public GameObject m_PositiveFeedbackBG;
  public GameObject m_PositiveFeedbackICO;

  public GameObject m_NotificationIcon;

  public Text m_Author;

  public Text m_Message;

  protected Tweet mTweet;
  protected TweeterFeedScrollEntry mEntry;

  #endregion

  #region Unit

  public override void UnPool(IVirtualScrollItemMetaData aMetaData)
  {
    base.UnPool(aMetaData);

    RegisterEvents();

    mTweet = (Tweet) MetaData.Data;
    mEntry = (TweeterFeedScrollEntry) MetaData.Entry;

    // Only a negative hype value hides the positive visuals, so a hype of zero counts as positive.
    if (mTweet.HypeValue < 0)
    {
      m_PositiveFeedbackBG.SetActive(false);
      m_PositiveFeedbackICO.SetActive(false);
    }
    else
    {
      m_PositiveFeedbackBG.SetActive(true);
      m_PositiveFeedbackICO.SetActive(true);
    }

    m_Author.text = mTweet.AuthorName;
    m_Message.text = mTweet.Message;
    m_NotificationIcon.SetActive(MonoSingleton<TweetModule>.Instance.TweetHasNotification(mTweet));

    MonoSingleton<UpdateManager>.Instance.Register(this);
  }

  /// <summary>
  /// Runs once per binding, because it unregisters itself before reporting the size.
  /// </summary>
  public virtual void OnUpdate()
  {
    MonoSingleton<UpdateManager>.Instance.Unregister(this);
    MetaData.UpdateSize(Size);
  }
  
  public override void Pool()
  {
    base.Pool();

    UnregisterEvents();
  }

  protected void OnDestroy() 
  {
    UnregisterEvents();

    base.OnDestroy();
  }

  #endregion

  #region Utils

  protected virtual void RegisterEvents() { }
  protected virtual void UnregisterEvents() { }

  #endregion
}
