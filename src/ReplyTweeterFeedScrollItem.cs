/*
 * Row for reply tweets. After base binding it also shows the parent tweet's author and message, so
 * it expects the tweet's ParentTweet to be set.
 */
using BelmeZa;
using UnityEngine.UI;

public class ReplyTweeterFeedScrollItem : AbstractTweeterFeedScrollItem
{

  #region Fields

  public Text m_ParentTweetAuthor;
  public Text m_ParentTweetMessage;

  Tweet mParentTweet;

  #endregion

  #region Unit

  public override void UnPool(IVirtualScrollItemMetaData aMetaData)
  {
    base.UnPool(aMetaData);

    mParentTweet = mTweet.ParentTweet;

    m_ParentTweetAuthor.text = mParentTweet.AuthorName;
    m_ParentTweetMessage.text = mParentTweet.Message;
  }

  #endregion  
}
