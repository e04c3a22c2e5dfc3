/*
 * Bubble kinds; each member but None names its bubble through BubbleAttribute.
 */
using UnityEngine;

public enum EBubbleType : byte 
{
    None = 0,
    [BubbleAttribute("PositiveTweetBubble")]
    PositiveTweet,
    [BubbleAttribute("NegativeTweetBubble")]
    NegativeTweet
}
