using System;
using System.Collections.Generic;
using System.Linq;

using BelmeZa;
using Allalor.ConMan.Tutorial;
using com.garrarel.conman.booth.type;

public class InventoryTrayHUDModel : BaseModel
{
    // Model data to build view
    #region Data
    private Dictionary<EBoothType, List<AbstractBooth>> mItemListPerType;
    /// <summary>
    /// Several keys share one list: None and Booth both map to the booth list, so filling by type
    /// also fills the tabs.
    /// </summary>
    private Dictionary<EInventoryTrayTab, List<AbstractBooth>> mItemListPerTab;
    #endregion // Data

    // Item list of the model
    #region ItemList
    //Different models list
    private readonly List<AbstractBooth> mBoothItemList = new List<AbstractBooth>();
    private readonly List<AbstractBooth> mDecoItemList = new List<AbstractBooth>();
    private readonly List<AbstractBooth> mFoodStandItemList = new List<AbstractBooth>();
    private readonly List<AbstractBooth> mTrashcanItemList = new List<AbstractBooth>();
    private readonly List<AbstractBooth> mToiletItemList = new List<AbstractBooth>();
    private readonly List<AbstractBooth> mVIPItemList = new List<AbstractBooth>();

    //Different models list per theme
    private readonly Dictionary<EBoothTheme, List<AbstractBooth>> mBoothListPerTheme = new Dictionary<EBoothTheme, List<AbstractBooth>>();
    #endregion // ItemList

    #region BaseModel
    // To kill MonoBehaviour component set
    protected override void Destroy()
    {
    }

    // To init remote fields.
    public override void Initialize()
    {
        // None (exhibitor) and Generic (regular) share the booth list, so exhibitors and themed
        // booths are stored together and split later by theme.
        mItemListPerType = new Dictionary<EBoothType, List<AbstractBooth>>
        {
            { EBoothType.None, mBoothItemList},
            { EBoothType.Generic, mBoothItemList},
            { EBoothType.Food, mFoodStandItemList},
            { EBoothType.GarbageBin, mTrashcanItemList},
            { EBoothType.Toilet, mToiletItemList},
            { EBoothType.Vip, mVIPItemList},
            {EBoothType.Decoration, mDecoItemList }
        };

        // Must run before FetchRequiredData and GetItemListForTab, which index these dictionaries
        // without a null check.
        mItemListPerTab = new Dictionary<EInventoryTrayTab, List<AbstractBooth>>
        {
            { EInventoryTrayTab.None, mBoothItemList},
            { EInventoryTrayTab.Booth, mBoothItemList},
            { EInventoryTrayTab.Food, mFoodStandItemList},
            { EInventoryTrayTab.Trashcans, mTrashcanItemList},
            { EInventoryTrayTab.Toilets, mToiletItemList},
            { EInventoryTrayTab.Vip, mVIPItemList},
            { EInventoryTrayTab.Decoration, mDecoItemList}
        };
    }

    public override void FetchRequiredData()
    {
        // Only enabled templates, sorted by referenceId, are added. A boothType with no entry in
        // mItemListPerType throws KeyNotFoundException. Calling this twice appends duplicates,
        // since the lists are never cleared.
        TemplateManager.Instance.GetTemplateListByType<AbstractBooth>()
            .FindAll(template => template.enabled)
            .OrderBy(template => template.referenceId)
            .ToList()
            .ForEach(template => mItemListPerType[(EBoothType)template.boothType].Add(template));
                
        // Raised only after every list is filled, so views reading the model on ready see complete
        // lists.
        RaiseModelReady();
    }
    #endregion // BaseModel

    // Get the booth list for that theme.
    public List<AbstractBooth> GetBoothListForTheme(EBoothTheme aBoothTheme)
    {
        // The result is cached per theme on first request, so templates added to the booth list
        // afterwards are not seen for that theme.
        if (!mBoothListPerTheme.ContainsKey(aBoothTheme)) {
            // None reuses the Exhibitor list through recursion. Other themes keep only
            // RegularBooth instances of that theme and exclude None (exhibitor) types.
            mBoothListPerTheme.Add(aBoothTheme, aBoothTheme == EBoothTheme.None ? GetBoothListForTheme(EBoothTheme.Exhibitor) : mBoothItemList.FindAll(booth => booth is RegularBooth && booth.boothTheme == (byte)aBoothTheme && booth.boothType != (byte)EBoothType.None));
        }

        return mBoothListPerTheme[aBoothTheme];
    }

    // Get the item list of a tab.
    public List<AbstractBooth> GetItemListForTab(EInventoryTrayTab aTabType)
    {
        // Get an ordered copy of the lists
        if (aTabType == EInventoryTrayTab.Decoration)
        {
            // This is the stored list, not a copy, so the sort below reorders the model's list in
            // place.
            List<AbstractBooth> itemListOrdered = mItemListPerTab[aTabType];
            itemListOrdered.Sort((x, y) => x.referenceId.CompareTo(y.referenceId));

            // Order: non-stackable items, then stackable items the player owns, then stackable
            // items with zero quantity, each group keeping referenceId order. For example, ids
            // 1(stackable, qty 0), 2(non-stackable), 3(stackable, qty 4) become 2, 3, 1.
            List<AbstractBooth> orderedList = itemListOrdered.FindAll(x => !x.stackable);
            orderedList.AddRange(itemListOrdered.FindAll(x => x.stackable
                                                              && InventoryModule.Instance.GetQuantityForInventoryItemId(x.referenceId) > 0));
            orderedList.AddRange(itemListOrdered.FindAll(x => x.stackable
                                                              && InventoryModule.Instance.GetQuantityForInventoryItemId(x.referenceId) == 0));

            // Replaces the tab's entry with the new list, so mItemListPerTab no longer shares the
            // deco list with mItemListPerType. Quantities are re-read on every call.
            mItemListPerTab[aTabType] = orderedList;
        }

        return mItemListPerTab[aTabType];
    }
}
