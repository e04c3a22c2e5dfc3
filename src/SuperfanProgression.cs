/*
 * Tracks a superfan's unlock state, rank and token count, which are all stored in the Superfan's
 * Data, and turns collected tokens into an unlock or a rank-up. AddToken adds tokens and, once
 * enough are held, sets a progressing flag and raises Unlocking or RankingUp. Progress then spends
 * the required tokens, advances the state, refreshes data through the Superfan, and raises
 * Unlocked or RankedUp. It raises RankingUp again while the leftover tokens still cover the next
 * step. UpdateData supplies the token cost and character id for the current rank.
 */
using System;
using System.Collections.Generic;
using com.garrarel.conman.inventory.superfan.type;
using com.garrarel.conman.inventory.superfan.type.rank;
using BelmeZa;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class SuperfanProgression : MonoBehaviour
{
    [UnityEngine.HideInInspector]
    public Superfan Superfan;

    public int CharacterId;

    [SerializeField]
    private int m_RequiredToken;

    private com.garrarel.conman.inventory.superfan.type.Superfan Template
    { get { return Superfan.Template; } }

    private SuperfanData Data
    { get { return Superfan.Data; } }

    private SuperfanHealth Health
    { get { return Superfan.Health; } }

    public int Rank
    {
        get { return Data.Rank; }
        private set { Data.Rank = value; }
    }

    /// <summary>
    /// Index of the last rank entry: a template with 4 ranks gives a MaxRank of 3.
    /// </summary>
    public int MaxRank
    { get { return Template.rankList.Count - 1; } }

    public bool IsUnlocked
    {
        get { return Data.IsUnlocked; }
        private set { Data.IsUnlocked = value; }
    }

    /// <summary>
    /// A locked superfan is never at max rank, even when Rank already equals MaxRank.
    /// </summary>
    public bool IsMaxRank
    { get { return IsUnlocked && (Rank >= MaxRank); } }

    public int Tokens
    {
        get { return Data.Tokens; }
        private set
        {
            // The completion ratio is stored next to the token count so ApplyTokenProgress can
            // rescale it when RequiredToken changes.
            Data.Tokens = value;
            Data.TokenProgress = ProgressCompleteness;
        }
    }

    public int TokenToUnlock
    { get { return Template.requiredTokensToUnlock; } }

    /// <summary>
    /// Before unlocking, this is the template's unlock cost; after unlocking, it is the value
    /// UpdateData set for the current rank, which is 0 at max rank.
    /// </summary>
    public int RequiredToken
    { get { return IsUnlocked == false ? TokenToUnlock : m_RequiredToken; } }

    public int TokenToMaxRank
    {
        // Adds the current requirement to the cost of each later rank below MaxRank, then
        // subtracts held tokens. With Rank 0, MaxRank 3, m_RequiredToken 10, rank costs 20 and 30
        // at indices 1 and 2, and 5 tokens, the result is 10+20+30-5 = 55. The result can be
        // negative when tokens exceed the total.
        get
        {
            var tokens = RequiredToken;
            var rankIndex = IsUnlocked == false ? 0 : (Rank + 1);
            for (var i = rankIndex; i < MaxRank; ++i)
            {
                tokens += Template.rankList[i].requiredTokens;
            }

            return tokens - Tokens;
        }
    }

    public float ProgressCompleteness
    { get { return RequiredToken <= 0 ? 0f : Tokens / (float) RequiredToken; } }

    public bool CanProgress
    { get { return IsMaxRank == false && Tokens >= RequiredToken; } }

    public event Action<Superfan> Unlocking;
    public event Action<Superfan> Unlocked;
    public event Action<Superfan> RankingUp;
    public event Action<Superfan> RankedUp;
    public event Action<Superfan> SkinUpdated;
    public event Action<Superfan> TokenCollected;
    public event Action<Superfan> TokenExceeded;

    private void RaiseUnlocking()
    {
        if (Unlocking != null) Unlocking(Superfan);
    }

    private void RaiseUnlocked()
    {
        if (Unlocked != null) Unlocked(Superfan);
    }

    private void RaiseRankingUp()
    {
        if (RankingUp != null) RankingUp(Superfan);
    }

    private void RaiseRankedUp()
    {
        if (RankedUp != null) RankedUp(Superfan);
    }

    private void RaiseSkinUpdated()
    {
        if (SkinUpdated != null) SkinUpdated(Superfan);
    }

    private void RaiseTokenCollected()
    {
        if (TokenCollected != null) TokenCollected(Superfan);
    }

    private void RaiseTokenExceeded()
    {
        if (TokenExceeded != null) TokenExceeded(Superfan);
    }

    /// <summary>
    /// Set when AddToken starts a progression and cleared by Progress once no further step is
    /// possible, so the starting event is not raised twice while a step is pending.
    /// </summary>
    private bool mIsProgressing;

    private void Awake()
    {
        Superfan = GetComponent<Superfan>();
    }

    /// <summary>
    /// IsMaxRank reads the current Data, so Rank and IsUnlocked must already be updated; the
    /// requirement is zeroed at max rank.
    /// </summary>
    public void UpdateData(SuperfanRank aRank)
    {
        CharacterId = aRank.characterId;
        m_RequiredToken = IsMaxRank ? 0 : aRank.requiredTokens;
    }

    /// <summary>
    /// Rescales the stored ratio to the current requirement and keeps the larger of that value and
    /// the held tokens. It caps the result one below the requirement so this alone never enables
    /// progress. Example: ratio 0.5, requirement 30 and 10 tokens gives 15.
    /// </summary>
    public void ApplyTokenProgress()
    {
        if (IsMaxRank)
            return;

        var adjustedToken = Mathf.RoundToInt(Data.TokenProgress*RequiredToken);
        Tokens = Mathf.Min(Mathf.Max(adjustedToken, Tokens), RequiredToken - 1);
    }

    /// <summary>
    /// Returns true only when this call starts an unlock or rank-up; when nothing more can be
    /// earned, it raises TokenExceeded instead. aAmount is not clamped to the remaining total.
    /// </summary>
    public bool AddToken(int aAmount = 1)
    {
        if (IsMaxRank || TokenToMaxRank <= 0)
        {
            RaiseTokenExceeded();
            return false;
        }

        Tokens += aAmount;
        RaiseTokenCollected();
        Superfan.UpdateTimeStamp();

        // While a step is already pending, tokens still accumulate but no new starting event is
        // raised.
        if (CanProgress == false || mIsProgressing)
            return false;

        mIsProgressing = true;

        if (IsUnlocked)
            RaiseRankingUp();
        else
            RaiseUnlocking();

        return true;
    }

    /// <summary>
    /// Performs a single unlock or rank-up, and does nothing unless enough tokens are held.
    /// </summary>
    public void Progress()
    {
        if (CanProgress == false)
            return;

        // Captured before IsUnlocked changes, so the later events follow the path that was
        // actually taken.
        var wasPrior = IsUnlocked;
        // Subtracted before the rank changes, because RequiredToken still reflects the step being
        // paid for; any surplus carries over to the next rank.
        Tokens -= RequiredToken;

        if (wasPrior)
            ++Rank;
        else
            IsUnlocked = true;

        // CharacterId is compared across the data refresh, and SkinUpdated is raised only if the
        // refresh changed it.
        var lastCharacterId = CharacterId;
        Superfan.UpdateData();

        Health.RequestRestoreHealthFully(true);
        if (lastCharacterId != CharacterId)
            RaiseSkinUpdated();

        Superfan.UpdateTimeStamp();

        if (wasPrior)
        {
            RaiseRankedUp();

            if (IsMaxRank)
                Messenger.Broadcast("SuperfanReachedMaxRank");
        }
        else
        {
            RaiseUnlocked();
        }

        // If the leftover tokens cover the next requirement, the flag stays set and RankingUp is
        // raised again to chain another step; otherwise the flag is cleared.
        if (CanProgress == false)
        {
            mIsProgressing = false;
            return;
        }

        if (mIsProgressing)
            RaiseRankingUp();
    }

    /// <summary>
    /// Adds exactly the remaining tokens and returns true even when AddToken starts nothing;
    /// reaching max rank still depends on later Progress calls.
    /// </summary>
    public bool RequestMaxRank()
    {
        if (IsMaxRank)
            return false;

        AddToken(TokenToMaxRank);
        return true;
    }

    public bool RequestResetProgress()
    {
        // An unlocked superfan's controller is torn down in this order: visitors are cancelled,
        // the controller is removed from the crowd list and then from the convention, and its
        // object is destroyed. The data is reset afterwards.
        if (IsUnlocked)
        {
            var superfanController = MonoSingleton<SuperfanModule>.Instance.GetSuperfanController(Superfan);
            superfanController.VisitorsSystem.CancelAllVisitors();
            CrowdComponent.Instance.SuperfanControllerList.Remove(superfanController); 

			superfanController.RemoveFromConvention ();
            Destroy( superfanController.gameObject );
        }

        Tokens = 0;
        Rank = 0;
        IsUnlocked = false;
        Superfan.UpdateTimeStamp();
        return true;
    }

    /// <summary>
    /// Adds a single token. It returns false only at max rank, whether or not a step starts.
    /// </summary>
    public bool RequestAddToken()
    {
        if (IsMaxRank)
            return false;

        AddToken();
        return true;
    }
}
