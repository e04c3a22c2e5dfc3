/*
 * Wraps a tweet template together with its saved TweetData and the strings shown for it. One
 * constructor rebuilds a tweet from saved data: it looks the template up by reference id and
 * relinks the parent by ParentUniqueId. The other creates a fresh tweet from a template, with a
 * new unique id and the current total play time. The author name is resolved during construction,
 * and the message is localized on first read and then cached. Reply links a child tweet to this
 * one before raising Replied.
 */
using allalor.localization.driver.messaging;
using com.garrarel.conman.convention.karen.configuration;
using com.garrarel.conman.tweet.type;
using BelmeZa;
using System;
using System.Linq;
using UnityEngine;

public class Tweet
{
    // LocalizationIds
    private const string BRUISE_CAMP_BELL_NAME_ID = "VIP_BRUISE_CAMP_BELL_NAME";

    private const string CONMUNITY_MANAGER_NAME_ID = "";

    public enum EClickAction
    {
        None,
        OpenInventoryTab,
        TargetFacility,
        TargetEnemyGroupLeader,
        TargetTroubleMaker,
        TargetSuperfan,
        TargetSickGuy,
        OpenBoothTheme,
        TargetFloorExpansion
    }

    /// <summary>
    /// The byte cast in Type matches the template's tweetType against these explicit values, not
    /// against declaration order, so changing a number changes which type a template maps to.
    /// </summary>
    public enum EType : byte
    {
        Bruise = 14,
        Convention = 18,
        Critters = 17,
        DestinationNotReached = 15,
        EnemyAttack = 10,
        GarbageBinFull = 9,
        KarenTip = 1,
        LostAndFound = 12,
        None = 0,
        NotEnoughSciFi = 5,
        NotEnoughFantasy = 4,
        NotEnoughFood = 2,
        NotEnoughHorror = 6,
        NotEnoughSuper = 7,
        NotEnoughToilets = 3,
        NotEnoughGarbageBin = 19,
        Streaker = 11,
        Superfan = 13,
        ToiletsOverflow = 8,
        Trapped = 16
    }

    public com.garrarel.conman.tweet.type.Tweet Template;

    public TweetData Data;

    public float HypeValue;

    public string AuthorName;

    private Tweet mParentTweet;

    private string mMessage;

    public event Action<Tweet, Tweet> Replied;

    public int TargetUniqueId
    {
        get { return Data.TargetUniqueId; }
    }

    public string Message
    {
        // Localized on first read and cached. A null result is not cached, so the lookup runs
        // again on the next read.
        get { return mMessage ?? (mMessage = MonoSingleton<LocalizationDriver>.Instance.GetStringOrElse(Template.messageLocalizationId)); }
    }

    public EType Type
    {
        get { return (EType) (byte) Template.tweetType; }
    }

    public EClickAction ClickAction
    {
        get { return (EClickAction) Template.clickAction; }
    }

    public int ClickParameter
    {
        get { return Template.clickParameter; }
    }

    public int RetweetCount
    {
        get { return Data.RetweetCount; }
        set { Data.RetweetCount = value; }
    }

    public bool Exclusive
    {
        get { return Template.exclusive; }
    }

    /// <summary>
    /// Setting the parent also writes its UniqueId into Data.ParentUniqueId, or 0 for null, so the
    /// saved record keeps the link that the data constructor restores.
    /// </summary>
    public Tweet ParentTweet
    {
        get { return mParentTweet; }
        set
        {
            mParentTweet = value;
            Data.ParentUniqueId = mParentTweet == null ? 0 : mParentTweet.Data.UniqueId;
        }
    }

    public Tweet(TweetData aData)
    {
        Data = aData;
        Template = MonoSingleton<TweetModule>.Instance.GetTweetTemplate(aData.ReferenceIdentifier);
        // HypeValue is set before SetAuthorName because the default branch there reads it to
        // choose between the feed name and an attendee name.
        HypeValue = Template.hypeValue;

        SetAuthorName();

        // A ParentUniqueId of 0 marks no parent, so only non-zero ids are looked up.
        if (Data.ParentUniqueId != 0)
            ParentTweet = MonoSingleton<TweetModule>.Instance.GetParentTweet(Data.ParentUniqueId);
    }

    public Tweet(com.garrarel.conman.tweet.type.Tweet aTemplate, LocalizationId aAuthorNameLocalizationId, int aTargetUniqueId = 0, int aRetweet = 0)
    {
        Template = aTemplate;
        // Data is built before SetAuthorName runs, because the superfan branch reads
        // TargetUniqueId from it.
        Data = new TweetData
        {
            UniqueId = SaveUtil.GetUniqueId(),
            ReferenceIdentifier = aTemplate.referenceId,
            TargetUniqueId = aTargetUniqueId,
            RetweetCount = aRetweet,
            TotalPlayTimeAtTweetStart = TimeModule.Instance.TotalPlayTime
        };

        HypeValue = Template.hypeValue;

        SetAuthorName(aAuthorNameLocalizationId);
    }

    /// <summary>
    /// A null id and a null lookup result both fall back to the name chosen by tweet type.
    /// </summary>
    private void SetAuthorName(LocalizationId aLocalizationId)
    {
        if (aLocalizationId == null)
        {
            SetAuthorName();

            return;
        }

        AuthorName = MonoSingleton<LocalizationDriver>.Instance.GetStringOrElse(aLocalizationId);

        if (AuthorName == null)
            SetAuthorName();
    }

    private void SetAuthorName()
    {
        switch (Type)
        {
            case EType.KarenTip:
                var karenConfiguration = MonoSingleton<TemplateManager>.Instance.GetTemplateList<KarenConfiguration>().First();
                var karenNameId = karenConfiguration.nameLocalizationId;

                AuthorName = MonoSingleton<LocalizationDriver>.Instance.GetStringOrElse(karenNameId);
                break;

            case EType.LostAndFound:
                var configuration = MonoSingleton<TemplateManager>.Instance.GetTemplateList<com.garrarel.conman.gameevent.specialization.LostAndFoundGameEvent>().First();
                var id = configuration.tweetSenderName;

                AuthorName = MonoSingleton<LocalizationDriver>.Instance.GetString(id);
                break;

            case EType.Bruise:
                AuthorName = MonoSingleton<LocalizationDriver>.Instance.GetStringOrElse(ELocalizationSection.Vip, BRUISE_CAMP_BELL_NAME_ID);
                break;

            case EType.Superfan:
                // For superfan tweets, TargetUniqueId holds a superfan enum value. It is cast
                // through byte to ESuperfan to fetch that template's name.
                AuthorName = MonoSingleton<LocalizationDriver>.Instance.GetStringOrElse(MonoSingleton<SuperfanModule>.Instance.GetSuperfanTemplate((ESuperfan) (byte) Data.TargetUniqueId).nameLocalizationId);
                break;

            default:
                // Any tweet with positive hype takes the feed reply name. Zero or negative hype
                // gets a random attendee name.
                if (HypeValue > 0f)
                {
                    AuthorName = EUiStringId.GetString(EUiStringId.Conmunity_Feed_Reply__Name);
                }
                else
                {
                    var attendeeConfiguration = MonoSingleton<ConventionModule>.Instance.AttendeesConfiguration;
                    // Random.Range with ints excludes the upper bound, so with a
                    // nameLocalizationCount of 5 the "[x]" placeholder becomes a number from 1 to
                    // 5.
                    var attendeeName = attendeeConfiguration.nameLocalizationResourceFormat.Replace("[x]", (UnityEngine.Random.Range(0, attendeeConfiguration.nameLocalizationCount) + 1).ToString());

                    AuthorName = MonoSingleton<LocalizationDriver>.Instance.GetStringOrElse(ELocalizationSection.Attendees, attendeeName);
                }

                break;
        }
    }

    public void Reply(Tweet aTweet)
    {
        // The parent is set before raising, so listeners already see the link in place.
        aTweet.ParentTweet = this;

        RaiseReplied(aTweet);
    }

    private void RaiseReplied(Tweet aTweet)
    {
        if (Replied != null)
            Replied(this, aTweet);
    }

    public override string ToString()
    {
        return string.Format("{0}:\"{1}\"", AuthorName, Message);
    }
}
