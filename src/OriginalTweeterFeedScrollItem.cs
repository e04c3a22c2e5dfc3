/*
 * Row for tweets that are not replies. On top of the base row it adds negative-feedback visuals, a
 * localized retweet count and two look-up buttons. UnPool subscribes the entry's callback to
 * LookUpButtonClicked, and Pool unsubscribes it. A click on either button goes through
 * OnLookUpButtonClicked and RaiseLookUpButtonClicked to every subscriber, passing the bound tweet.
 */
using System;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class OriginalTweeterFeedScrollItem : AbstractTweeterFeedScrollItem
{
  #region Fields
  
  public GameObject m_NegativeFeedbackBG;
  public GameObject m_NegativeFeedbackICO;

  public Text m_RetweetCount;

  public ButtonIgloo m_NegativeLookUpButton;
  public ButtonIgloo m_PositiveLookUpButton;

  public event Action<Tweet> LookUpButtonClicked;

  #endregion

  #region Unit

  public override void UnPool(IVirtualScrollItemMetaData aMetaData)
  {
    base.UnPool(aMetaData);

    // The entry carries the callback only when the tweet has a look-up action. Without one, both
    // buttons are made non-interactable.
    bool linkedTargetAvailable = mEntry.LookUpButtonClicked != null;

    if (linkedTargetAvailable)
    {
      LookUpButtonClicked += mEntry.LookUpButtonClicked;
    }

    if (m_PositiveLookUpButton != null)
    {
      m_PositiveLookUpButton.interactable = linkedTargetAvailable;
    }

    if (m_NegativeLookUpButton != null)
    {
      m_NegativeLookUpButton.interactable = linkedTargetAvailable;
    }

    // Mirrors the base class check, so for any hype value only one of the positive or negative
    // visual sets is active.
    if (mTweet.HypeValue < 0)
    {
      m_NegativeFeedbackBG.SetActive(true);
      m_NegativeFeedbackICO.SetActive(true);
    }
    else
    {
      m_NegativeFeedbackBG.SetActive(false);
      m_NegativeFeedbackICO.SetActive(false);
    }

    RefreshRetweetCount();
  }

  public override void Pool()
  {
    base.Pool();

    // Unsubscribes the entry's current callback, matching the += in UnPool. When the callback is
    // null, nothing is removed.
    if (mEntry.LookUpButtonClicked != null)
    {
      LookUpButtonClicked -= mEntry.LookUpButtonClicked;
    }
  }

  public void RefreshRetweetCount()
  {
    // The retweet count is formatted first and then substituted into the localized repost tag
    // string.
    m_RetweetCount.text = LocalizationUtil.ReplaceStringInString(EUiStringId.GetString(EUiStringId.Ui_Conmunity_Repost_Tag), LocalizationUtil.Format(mTweet.RetweetCount));
  }

  #endregion

  #region Utils

  protected override void RegisterEvents()
  {
    // Uses Unity's object truthiness, which is false both for an unassigned reference and for a
    // destroyed one.
    if (m_PositiveLookUpButton)
    {
      m_PositiveLookUpButton.onClick.AddListener(OnLookUpButtonClicked);
    }

    if (m_NegativeLookUpButton)
    {
      m_NegativeLookUpButton.onClick.AddListener(OnLookUpButtonClicked);
    }
  }

  protected override void UnregisterEvents()
  {
    if (m_PositiveLookUpButton)
    {
      m_PositiveLookUpButton.onClick.RemoveListener(OnLookUpButtonClicked);
    }

    if (m_NegativeLookUpButton)
    {
      m_NegativeLookUpButton.onClick.RemoveListener(OnLookUpButtonClicked);
    }
  }

  void OnLookUpButtonClicked()
  {
    RaiseLookUpButtonClicked();
  }

  /// <summary>
  /// Does nothing when the event has no subscribers, for example when the entry had no callback.
  /// </summary>
  void RaiseLookUpButtonClicked()
  {
    if (LookUpButtonClicked != null)
    {
      LookUpButtonClicked(mTweet);
    }
  }

  #endregion  
}
