/*
 * Scroll entry that pairs a row prefab and a tweet with an optional look-up callback. A null
 * callback disables the row's look-up buttons.
 */
using System;
using BelmeZa;

public class TweeterFeedScrollEntry : VirtualScrollEntry
{
  public Action<Tweet> LookUpButtonClicked;

  public TweeterFeedScrollEntry(RData aRData, Tweet aTweetData, Action<Tweet> aLookUpButtonClicked) : base(aRData, aTweetData)
  {
    LookUpButtonClicked = aLookUpButtonClicked;
  }
}
