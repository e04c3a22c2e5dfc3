/*
 * The model turns a popup's con bags into one list of per-tap reward pieces per bag and preloads
 * the icons those rewards will show. FetchRequiredData reads the tap bounds and builds the bag
 * lists. If forced content is non-empty, it is parsed first and only the queued bags it does not
 * cover are rolled from loot tables; otherwise every queued bag is rolled. Each rolled reward is
 * adapted, split into pieces and appended to its bag's list and to the flat list. Callers then
 * step through bags with GrabNextConBag, GrabActiveConBagContent and DiscardOpenedConBag while
 * IsPendingConBag holds, and Destroy releases the cached icons.
 */
using BelmeZa;
using System;
using System.Collections.Generic;
using com.garrarel.conman.booth.type;
using com.garrarel.conman.reward.loot;
using BelmeZa.Extension.Dotnet;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds per-bag reward lists split into per-tap pieces and preloads the icons the targets will
/// need.
/// </summary>
public class ConBagPopupModel : BaseModel
{
    /// <summary>
    /// Must be set before FetchRequiredData, which reads both its forced content and its queued
    /// bags.
    /// </summary>
    public ConBagPopupData PopupData { get; set; }
    /// <summary>
    /// Raised by GrabNextConBag on each call for a golden template, so grabbing the same bag twice
    /// counts it twice; the separator count in ParseForcedContent does not feed it.
    /// </summary>
    public int ReceivedGoldenConBags { get; private set; }

    /// <summary>
    /// Tap bounds from the reward configuration, filled in before any bag is rolled.
    /// </summary>
    private int mMinimumConBagTaps;
    private int mMaximumConBagTaps;
    /// <summary>
    /// Shared cursor for ConBags and the per-bag lists; only DiscardOpenedConBag advances it.
    /// </summary>
    private int mCurrentConBagIndex;
    /// <summary>
    /// Set by GrabNextConBag; IsGoldenConBag and ConBagType read it, so they need a grab first.
    /// </summary>
    private ConBag mCurrentConBagTemplate;
    /// <summary>
    /// Holds forced-content bags first, then rolled queued bags, in the order they are shown.
    /// </summary>
    private readonly List<List<RewardData>> mRewardsByConBagIndices = new List<List<RewardData>>();
    /// <summary>
    /// Refers to the same list object as PopupData.ForcedContent, so rolled pieces and end markers
    /// are appended to that list too.
    /// </summary>
    private List<RewardData> mAllRewardDatas;
    /// <summary>
    /// Loaded on the first booth icon request and reused afterwards.
    /// </summary>
    private List<AbstractBooth> mBoothTemplates;
    /// <summary>
    /// Keyed by booth reference id; the collectible cache below is keyed by collectible specific
    /// id.
    /// </summary>
    private readonly Dictionary<int, RData> mCachedBoothIcons = new Dictionary<int, RData>();
    private readonly Dictionary<int, RData> mCachedCollectibleIcon = new Dictionary<int, RData>();
    public Dictionary<int, RData> CachedBoothIcons { get { return mCachedBoothIcons; } }
    public Dictionary<int, RData> CachedCollectibleIcon { get { return mCachedCollectibleIcon; } }
    /// <summary>
    /// Condition overlays, each loaded at most once per model.
    /// </summary>
    public RData CachedCollectibleMintSparkle { get; private set; }
    public RData CachedCollectibleSignedIcon { get; private set; }

    /// <summary>
    /// Booth previews are only disposed, while collectible previews also unload their target asset
    /// first; both dictionaries are then emptied.
    /// </summary>
    protected override void Destroy()
    {
        CachedBoothIcons.ForEachExt(keyValuePair => keyValuePair.Value.Dispose());
        CachedBoothIcons.Clear();

        CachedCollectibleIcon.ForEachExt(keyValuePair =>
        {
            Resources.UnloadAsset(keyValuePair.Value.target);
            keyValuePair.Value.Dispose();
        });
        CachedCollectibleIcon.Clear();
    }
    
    /// <summary>
    /// The tap bounds are read before parsing because rolling uses them; OnRequiredDataFetched runs
    /// only after every bag list exists.
    /// </summary>
    public override void FetchRequiredData()
    {
        mMinimumConBagTaps = MonoSingleton<RewardModule>.Instance.Configuration.minimumConBagTaps;
        mMaximumConBagTaps = MonoSingleton<RewardModule>.Instance.Configuration.maximumConBagTaps;

        FindConBagsRawRewards();
        OnRequiredDataFetched();
    }
    
    private void FindConBagsRawRewards()
    {
        mAllRewardDatas = PopupData.ForcedContent;

        if (mAllRewardDatas.Count > 0)
        {
            ParseForcedContent();
        }
        else
        {
            ParseQueuedConBags();
        }
    }

    /// <summary>
    /// None entries act as bag separators; each one counts one bag as supplied, so rolling later
    /// starts after those bags. A trailing separator does not open an empty list.
    /// </summary>
    private void ParseForcedContent()
    {
        int receivedGoldenBags = 0;
        List<RewardData> bagReward = new List<RewardData>();
        // The first bag list is opened before the loop, so rewards ahead of the first separator
        // belong to bag 0. Example: [A, None, B, None] gives bags [A] and [B], a count of 2, and
        // rolling starts at ConBags[2].
        mRewardsByConBagIndices.Add(bagReward);
        
        for (int i = 0, iMax = mAllRewardDatas.Count; i < iMax; i++)
        {
            RewardData rewardData = mAllRewardDatas[i];
            
            if (rewardData.Type == ERewardType.None)
            {
                receivedGoldenBags++;

                if (i == iMax - 1)
                    break;
                
                bagReward = new List<RewardData>();
                mRewardsByConBagIndices.Add(bagReward);
            }
            else
            {
                bagReward.Add(rewardData);
        
                // Forced rewards are cached as given: no random id, randomizing or adapters apply
                // to them.
                switch (rewardData.Type)
                {
                    case ERewardType.Decoration :
                    case ERewardType.ThemeBooth:
                    {
                        CacheBoothIcon(rewardData.SpecificId);
                        break;
                    }
                    case ERewardType.Collectible:
                    {
                        CacheCollectible(rewardData);
                        break;
                    }
                }
            }
        }
        
        // Rolled bags are appended after the forced ones, so the list order matches ConBags when
        // each separator stands for one queued bag.
        ParseQueuedConBags(receivedGoldenBags);
    }

    private void ParseQueuedConBags(int aStartIndex = 0)
    {
        // Skips bags already supplied by forced content; aStartIndex at or above the bag count
        // rolls nothing.
        for (int i = PopupData.ConBags.Count, j = aStartIndex; j < i; j++)
        {
            ConBagSaveData conBagSaveData = PopupData.ConBags[j];
            AddRawRewardsFromConBag(conBagSaveData);
        }
    }

    private void AddRawRewardsFromConBag(ConBagSaveData aConBagSaveData)
    {
        // One buffer gets the split pieces for display, the other gets whole rewards for
        // analytics.
        List<RewardData> conBagRewardBuffer = new List<RewardData>();
        List<RewardData> analyticsReward = new List<RewardData>();
        // The bag's list is added before rolling, so a bag whose rolls all drop still has an empty
        // entry and keeps the indices aligned.
        mRewardsByConBagIndices.Add(conBagRewardBuffer);
        
        ConBag conBagTemplate = MonoSingleton<RewardModule>.Instance.GetConBagById(aConBagSaveData.ReferenceIdentifier);
        List<int> lootTableIdList = conBagTemplate.lootTableIdList;

        // Each loot table yields one roll; missing tables are skipped silently.
        for (int lootTableIndex = lootTableIdList.Count, k = 0; k < lootTableIndex; k++)
        {
            LootTable lootTable = MonoSingleton<RewardModule>.Instance.GetLootTableById(lootTableIdList[k]);

            if (lootTable == null)
                continue;
            
            // One reward is drawn per table from its probability list.
            RewardData rewardData = RewardUtil.GetRewardFromProbabilityList(lootTable.rewardList);
            
            // The cheat replaces the roll with a single collectible, which is then randomized and
            // cached below like any other collectible.
            if (MonoSingleton<CollectibleModule>.Instance.CheatForceCollectibleInConBag)
            {
                rewardData = new RewardData
                {
                    Type = ERewardType.Collectible,
                    Quantity = 1
                };
            }
            
            switch (rewardData.Type)
            {
                case ERewardType.Decoration:
                {
                    // A specific id of 0 means any item, so a random one is chosen before the icon
                    // is cached.
                    if (rewardData.SpecificId == 0)
                    {
                        rewardData.SpecificId = MonoSingleton<RewardModule>.Instance.GetRandomDecoration();
                    }
                    
                    CacheBoothIcon(rewardData.SpecificId);
                    break;
                }
                
                case ERewardType.ThemeBooth:
                {
                    if (rewardData.SpecificId == 0)
                    {
                        rewardData.SpecificId = MonoSingleton<RewardModule>.Instance.GetRandomThemeBooth();
                    }
                    
                    CacheBoothIcon(rewardData.SpecificId);
                    break;
                }
                
                case ERewardType.Collectible:
                {
                    // Randomized before caching, since the cache reads SpecificId and
                    // CustomizationId.
                    MonoSingleton<CollectibleModule>.Instance.RandomizeCollectibleReward(rewardData);
                    CacheCollectible(rewardData);
                    break;
                }
            }
                
            // Adapters may turn a reward None, which drops it here after its icon was already
            // cached.
            rewardData = RewardModule.AdaptSuperfanReward(rewardData);
            rewardData = RewardModule.AdaptDecorationBoothReward(rewardData);
            rewardData = RewardModule.AdaptCollectibleReward(rewardData);
            
            if (rewardData.Type == ERewardType.None)
                continue;
            
            // Analytics records the whole adapted reward, while the buffer receives its pieces.
            analyticsReward.Add(rewardData);
            // The upper bound is inclusive, because Random.Range with ints excludes the maximum.
            int requiredTaps = UnityEngine.Random.Range(mMinimumConBagTaps, mMaximumConBagTaps + 1);
            // Example: 50 soft currency with 5 required taps goes in as five pieces of 10.
            CheckForSplitAndInjectReward(rewardData, conBagRewardBuffer, requiredTaps);
        }

        // Logs only when the save data asks for it, with the unsplit rewards of this bag.
        if (aConBagSaveData.LogRewardAnalytic)
        {
            MonoSingleton<RewardModule>.Instance.LogConBagRewardAnalytic(aConBagSaveData, analyticsReward);
        }
        
        mAllRewardDatas.AddRange(conBagRewardBuffer);
        // An empty entry marks the end of this bag in the flat list.
        mAllRewardDatas.Add(RewardData.Empty);
    }

    private static void CheckForSplitAndInjectReward(RewardData aRewardData, ICollection<RewardData> aBuffer, int aRequiredTaps)
    {
        // Experience and both currencies are batched by tap count; anything else becomes one piece
        // per unit, e.g. 3 decorations give three pieces of 1.
        switch (aRewardData.Type)
        {
            case ERewardType.Experience:
            case ERewardType.SoftCurrency:
            case ERewardType.HardCurrency:
            {
                SplitRewardIntoBatches(aRewardData, aBuffer, aRequiredTaps);
                break;
            }

            default:
            {
                SplitRewardIntoUnits(aRewardData, aBuffer);
                break;
            }
        }
    }

    /// <summary>
    /// Splits a currency into about aRequiredTaps pieces, e.g. 100 over 7 taps gives 15 per tap:
    /// six of 15 and one of 10. Quantities below the tap count go out one unit per tap.
    /// </summary>
    private static void SplitRewardIntoBatches(RewardData aRewardData, ICollection<RewardData> aBuffer, int aRequiredTaps)
    {
        int remainingAmount = aRewardData.Quantity;
        if (remainingAmount < aRequiredTaps)
        {
            SplitRewardIntoUnits(aRewardData, aBuffer);
            return;
        }
        
        // Rounding up can leave fewer pieces than taps, e.g. 10 over 4 gives 3, 3, 3, 1.
        int amountPerTap = Mathf.CeilToInt((float) remainingAmount / aRequiredTaps);

        for (int i = 0; i < aRequiredTaps && remainingAmount > 0; i++)
        {
            if (remainingAmount == 0)
                break;
            
            // Each piece is built from the original through FromRewardData and then given its own
            // quantity.
            RewardData splittedReward = RewardData.FromRewardData(aRewardData);
            
            // The last piece takes the remainder: for 100 over 7, six pieces of 15 use 90, then 10
            // minus 15 is negative, so the seventh gets 10.
            if (remainingAmount - amountPerTap < 0)
            {
                splittedReward.Quantity = remainingAmount;
                remainingAmount = 0;
            }
            else
            {
                splittedReward.Quantity = amountPerTap;
                remainingAmount -= amountPerTap;
            }

            aBuffer.Add(splittedReward);
        }
    }

    private static void SplitRewardIntoUnits(RewardData aRewardData, ICollection<RewardData> aBuffer)
    {
        // A zero or negative quantity adds nothing.
        for (int i = 0, iMax = aRewardData.Quantity; i < iMax; i++)
        {
            RewardData splittedReward = RewardData.FromRewardData(aRewardData);
            splittedReward.Quantity = 1;

            aBuffer.Add(splittedReward);
        }
    }
    
    /// <summary>
    /// Requires mCurrentConBagIndex to be below ConBags.Count; must run before IsGoldenConBag or
    /// ConBagType are read for this bag.
    /// </summary>
    public void GrabNextConBag()
    {
        // Indexes ConBags and the reward lists with the same counter, so the two must stay
        // aligned.
        ConBagSaveData conBagSaveData = PopupData.ConBags[mCurrentConBagIndex];
        mCurrentConBagTemplate = MonoSingleton<RewardModule>.Instance.GetConBagById(conBagSaveData.ReferenceIdentifier);

        if (mCurrentConBagTemplate.type == (int)EConBag.Golden)
        {
            ReceivedGoldenConBags++;
        }
    }

    /// <summary>
    /// Called once the current bag has been shown, moving the cursor to the next bag list.
    /// </summary>
    public void DiscardOpenedConBag()
    {
        mCurrentConBagIndex++;
    }

    /// <summary>
    /// Compares the cursor with the number of built bag lists, not with the ConBags count.
    /// </summary>
    public bool IsPendingConBag { get { return mCurrentConBagIndex < mRewardsByConBagIndices.Count; } }
    public bool IsGoldenConBag { get { return mCurrentConBagTemplate.type == (int)EConBag.Golden; } }
    public EConBag ConBagType { get { return (EConBag) mCurrentConBagTemplate.type; } }

    /// <summary>
    /// Appends to aBuffer without clearing it, so the caller empties it between bags.
    /// </summary>
    public void GrabActiveConBagContent(List<RewardData> aBuffer)
    {
        List<RewardData> rewardBuffer = mRewardsByConBagIndices[mCurrentConBagIndex];
        aBuffer.AddRange(rewardBuffer);
    }

    private void CacheBoothIcon(int aBoothReferenceIdentifier)
    {
        // Each booth preview is fetched once per popup and disposed in Destroy.
        if (mCachedBoothIcons.ContainsKey(aBoothReferenceIdentifier))
            return;
        
        if (mBoothTemplates == null)
        {
            mBoothTemplates = MonoSingleton<TemplateManager>.Instance.GetTemplateListByType<AbstractBooth>();
        }

        // The template is matched by referenceId, but its preview is loaded by referenceString.
        AbstractBooth boothTemplate = mBoothTemplates.Find(x => x.referenceId == aBoothReferenceIdentifier);
        mCachedBoothIcons.Add(aBoothReferenceIdentifier, MonoSingleton<ResourceModule>.Instance.Booth.GetBoothPreviewRData(boothTemplate.referenceString));
    }

    private void CacheCollectible(RewardData aReward)
    {
        // CustomizationId is read as the collectible condition; conditions other than Mint and
        // Signed load no overlay.
        switch ((ECollectibleCondition) aReward.CustomizationId)
        {
            case ECollectibleCondition.Mint:
            {
                CacheCollectibleMintSparkle();
                break;
            }
            
            case ECollectibleCondition.Signed:
            {
                CacheCollectibleSignedIcon();
                break;
            }
        }
        
        // Condition overlays are cached before this check so a repeated collectible with a new
        // condition still gets its overlay.
        if (mCachedCollectibleIcon.ContainsKey(aReward.SpecificId))
        {
            return;
        }
        
        // Keyed by SpecificId alone, so one preview serves every condition of that collectible.
        mCachedCollectibleIcon.Add(aReward.SpecificId, MonoSingleton<ResourceModule>.Instance.Collectible.GetPreviewRData(aReward.SpecificId));
    }

    private void CacheCollectibleMintSparkle()
    {
        // A non-null value means the overlay is already loaded, so later mint collectibles reuse
        // it.
        if (CachedCollectibleMintSparkle != null)
            return;
        
        CachedCollectibleMintSparkle = MonoSingleton<ResourceModule>.Instance.Collectible.GetMintSparkleVfxRData();
    }

    private void CacheCollectibleSignedIcon()
    {
        // Same load-once rule as the mint sparkle, applied to the signed overlay.
        if (CachedCollectibleSignedIcon != null)
            return;
        
        CachedCollectibleSignedIcon = MonoSingleton<ResourceModule>.Instance.Collectible.GetSignedIconRData();
    }
}
