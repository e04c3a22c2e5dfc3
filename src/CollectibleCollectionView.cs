/*
 * Builds the collectible grid and its detail panels from CollectibleCollectionModel. When the
 * model becomes ready, the view picks the Normal or Series template list and the unlocked list,
 * then loads one preview texture per template in a coroutine. It then fills the virtual scroll
 * list with rows of three buttons and opens the detail panel that matches the selected item's
 * rarity. On a model update it either drops the old selection and selects the new target, or
 * switches the condition tab on the open panel. mSelectedCollectible links these two paths, and
 * the preview list is owned here until Destroy unloads it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using BelmeZa;

using com.garrarel.conman.collectible.buff;
using AbstractCollectible = com.garrarel.conman.collectible.type.AbstractCollectible;

public class CollectibleCollectionView : BaseView<CollectibleCollectionController>
{
    /// <summary>
    /// This is the grid width; for example, 7 templates give rows of 3, 3 and 1.
    /// </summary>
    private const int CollectiblePerRow = 3;

    /// <summary>
    /// Channels are divided by 255 into Unity's 0–1 range. Locked buffs show a red count with grey
    /// text and icon; applied buffs show green text and a white icon.
    /// </summary>
    private static readonly Color LockedBuffCountColor = new Color(251f / 255f, 0f / 255f, 0f);
    private static readonly Color UnlockedBuffCountColor = new Color(0f / 255f, 251f / 255f, 0f / 255f);
    private static readonly Color LockedBuffDescriptionColor = new Color(153f / 255f, 153f / 255f, 153f / 255f);
    private static readonly Color UnlockedBuffDescriptionColor = new Color(0f / 255f, 251f / 255f, 0f / 255f);
    private static readonly Color LockedBuffIconColor = new Color(128f / 255f, 128f / 255f, 128f / 255f);
    private static readonly Color UnlockedBuffIconColor = new Color(255f / 255f, 255f / 255f, 255f / 255f);

    public VirtualScrollList CollectibleRowScrollList;
    public List<CollectibleDetail> PannelPerRarity;
    public Text NormalCollectionTitle;
    public GameObject NormalCollectionPannel;
    public Text SeriesCollectionName;
    public Text SeriesCollectionProgress;
    public ImageIgloo SeriesCollectionBuffIcon;
    public Text SeriesCollectionBuffDescription;
    public GameObject SeriesCollectionPannel;
    public RData CollectibleRowRData;

    /// <summary>
    /// This is the same instance stored in the row data, so changes to its Selected flag reach the
    /// row buttons.
    /// </summary>
    private CollectibleButtonData mSelectedCollectible;
    /// <summary>
    /// This is reset to None whenever the grid is rebuilt or a new item is selected, so the next
    /// condition update is never skipped as unchanged.
    /// </summary>
    private ECollectibleCondition mCurrentTab;
    /// <summary>
    /// Preview textures, in the same order as the template list.
    /// </summary>
    private List<RData> mPreviewRDataList;

    protected override void OnStart()
    {
    }

    public override void OnModelInitialized(BaseModel aModel)
    {
    }

    public override void OnModelReady(BaseModel aModel)
    {
        CollectibleCollectionModel collectionModel = (CollectibleCollectionModel)aModel;

        List<AbstractCollectible> templateList;
        List<Collectible> unlockedList;
        AbstractCollectible selectedCollectible;

        switch (collectionModel.Type)
        {
            case ECollectibleType.Normal:
            {
                NormalCollectionTitle.text = MonoSingleton<LocalizationDriver>.Instance.GetString(ELocalizationSection.Collectible, "COLLECTIBLES_COLLECTION_NORMAL_TITLE");
                NormalCollectionPannel.SetActive(true);

                templateList = MonoSingleton<CollectibleModule>.Instance.GetTemplateListByType(ECollectibleType.Normal);
                unlockedList = MonoSingleton<CollectibleModule>.Instance.GetUnlockedCollectibleListByType(ECollectibleType.Normal);

                // An unknown or unset target id falls back to the first template; First throws if
                // the list is empty.
                if (!MonoSingleton<CollectibleModule>.Instance.TemplateById.TryGetValue(collectionModel.TargetId, out selectedCollectible))
                {
                    selectedCollectible = templateList.First();
                }
            }
            break;
            case ECollectibleType.Series:
            {
                CollectibleSeries targetSeries = MonoSingleton<CollectibleModule>.Instance.SeriesSystem.GetSeries(collectionModel.SeriesId);

                // An unknown series id leaves the screen unbuilt, with no rows and no panels.
                if (targetSeries == null)
                {
                    return;
                }

                ShowSeriesCollectionPannel(targetSeries);

                templateList = MonoSingleton<CollectibleModule>.Instance.GetTemplateListFromSeries(targetSeries.Template.referenceId);
                unlockedList = MonoSingleton<CollectibleModule>.Instance.SeriesSystem.GetCollectibleListBySeries(targetSeries.Template.referenceId);

                if (!MonoSingleton<CollectibleModule>.Instance.TemplateById.TryGetValue(collectionModel.TargetId, out selectedCollectible))
                {
                    selectedCollectible = templateList.First();
                }
            }
            break;
            default:
                return;
        }

        // One RData per template, in the same order, because PopulateScrollList reads the texture
        // at the template's index.
        mPreviewRDataList = templateList.CreateList(template => MonoSingleton<ResourceModule>.Instance.Collectible.GetPreviewRData(template));
        // The lambda captures the local lists, and the grid is built only after every preview and
        // the row prefab have loaded.
        StartCoroutine(PreloadRData(mPreviewRDataList, () => PopulateScrollList(templateList, mPreviewRDataList, unlockedList, selectedCollectible)));
    }

    public override void OnModelUpdated(BaseModel aModel)
    {
        CollectibleCollectionModel collectionModel = (CollectibleCollectionModel)aModel;

        // When the target moves away from the current selection, the Unselect trigger is played on
        // each instantiated row holding that data. Rows with a null Target have no button to
        // animate.
        if (mSelectedCollectible != null && collectionModel.TargetId != mSelectedCollectible.Template.referenceId)
        {
            CollectibleRowScrollList.GetMetaDataList().ForAll(metaData => metaData.Target != null, metaData =>
            {
                // The match is by reference, so only the exact data object from PopulateScrollList
                // is found.
                CollectibleButton button = ((CollectibleRow)metaData.Target).CollectibleButtonList.Find(button2 => button2.Data == mSelectedCollectible);

                if (button != null)
                {
                    button.Unselect();
                }
            });

            mSelectedCollectible.Selected = false;
            mSelectedCollectible = null;
        }

        if (mSelectedCollectible != null)
        {
            // If the target is unchanged, only a tab change matters; the same tab returns without
            // touching the panel.
            if (collectionModel.Condition == mCurrentTab)
            {
                return;
            }

            mCurrentTab = collectionModel.Condition;

            // Rarity is 1-based, so rarity 1 maps to PannelPerRarity[0].
            CollectibleDetail collectiblePannel = PannelPerRarity[mSelectedCollectible.Template.rarity - 1];
            collectiblePannel.ShowTab(mCurrentTab);
            return;
        }

        mCurrentTab = ECollectibleCondition.None;

        AbstractCollectible targetCollectible;
        // An id with no template leaves nothing selected and the panels as they were.
        if (MonoSingleton<CollectibleModule>.Instance.TemplateById.TryGetValue(collectionModel.TargetId, out targetCollectible))
        {
            // This sets the Selected flag on the row data and opens the detail panel; no Select
            // trigger is played here.
            SelectCollectible(collectionModel.TargetId);
        }
    }

    protected override void Localize()
    {
    }

    public override bool ExecuteBackButton()
    {
        // Back behaves exactly like the close button.
        Controller.OnCloseButtonClicked();
        return true;
    }

    protected override void Destroy()
    {
        mPreviewRDataList.ForEach(rdata =>
        {
            // Each preview asset is unloaded before its RData is disposed.
            Resources.UnloadAsset(rdata.target);
            rdata.Dispose();
        });
        mPreviewRDataList.Clear();
    }

    private void ShowSeriesCollectionPannel(CollectibleSeries aSeries)
    {
        SeriesCollectionName.text = MonoSingleton<LocalizationDriver>.Instance.GetString(aSeries.Template.nameLocalizationId);
        SeriesCollectionProgress.text = string.Format("{0}/{1}", LocalizationUtil.Format(aSeries.CurrentCount), LocalizationUtil.Format(aSeries.TargetCount));

        // If the series has no applied buff, the buff template is looked up by the series
        // template's buffReferenceId. If that lookup fails, the method returns with name and
        // progress text set but the panel still inactive.
        bool isAppliedBuff = aSeries.Buff != null;
        CollectibleBuff buff = (isAppliedBuff) ? aSeries.Buff.Template : null; 
        if (buff == null && !MonoSingleton<CollectibleModule>.Instance.BuffSystem.TemplateById.TryGetValue(aSeries.Template.buffReferenceId, out buff))
        {
            return;
        }

        // Without an applied buff, the Used multiplier is shown as a preview. With one, its
        // condition chooses the multiplier; for example, Signed uses signedBuffMultiplier.
        ECollectibleCondition buffCondition = (isAppliedBuff) ? aSeries.Buff.Condition : ECollectibleCondition.Used; 
        double multiplier;
        switch (buffCondition)
        {
            case ECollectibleCondition.Mint:
                multiplier = buff.mintBuffMultiplier;
                break;
            case ECollectibleCondition.Signed:
                multiplier = buff.signedBuffMultiplier;
                break;
            default:
                multiplier = buff.usedBuffMultiplier;
                break;
        }

        // Every "[x]" in the localized buff name is replaced with the multiplier's default
        // ToString, so 1.5 becomes "1.5" in the current culture.
        SeriesCollectionBuffDescription.text = MonoSingleton<LocalizationDriver>.Instance.GetString(buff.nameLocalizationId).Replace("[x]", multiplier.ToString());

        if (isAppliedBuff)
        {
            SeriesCollectionProgress.color = UnlockedBuffCountColor;
            SeriesCollectionBuffDescription.color = UnlockedBuffDescriptionColor;
            SeriesCollectionBuffIcon.color = UnlockedBuffIconColor;
        }
        else
        {
            SeriesCollectionProgress.color = LockedBuffCountColor;
            SeriesCollectionBuffDescription.color = LockedBuffDescriptionColor;
            SeriesCollectionBuffIcon.color = LockedBuffIconColor; ;
        }

        SeriesCollectionPannel.SetActive(true);
    }

    private IEnumerator PreloadRData(List<RData> aRDataList, System.Action aCallback)
    {
        for (int i = 0, endi = aRDataList.Count; i < endi; i++)
        {
            RData rdata = aRDataList[i];
            // Null entries and already-loaded entries are skipped; the rest load one after
            // another.
            if (rdata != null && !rdata.IsLoaded)
            {
                yield return rdata.Load();
            }
        }

        // The row prefab is preloaded last, so rows can be created as soon as the callback runs.
        yield return CollectibleRowScrollList.PreloadRData(new List<RData> { CollectibleRowRData });

        aCallback();
    }

    private void PopulateScrollList(List<AbstractCollectible> aTemplateList, List<RData> aRDataList, List<Collectible> aUnlockedList, AbstractCollectible aSelectedCollectible)
    {
        // A second Ready (another SetTargetSeries) rebuilds the grid, so the previous rows and
        // their selection are removed first.
        while (CollectibleRowScrollList.Count > 0)
        {
            CollectibleRowScrollList.RemoveItemAt(0);
        }

        // The selection is cleared here and set again only if a template matches
        // aSelectedCollectible.
        mSelectedCollectible = null;
        mCurrentTab = ECollectibleCondition.None;

        for (int i = 0, endi = aTemplateList.Count; i < endi; i += CollectiblePerRow)
        {
            // This caps the last row: with 7 templates, i = 6 gives Min(3, 1) = 1 button.
            int rowCollectibleCount = Mathf.Min(CollectiblePerRow, endi - i);

            List<CollectibleButtonData> buttonDataList = new List<CollectibleButtonData>(rowCollectibleCount);
            for (int j = 0; j < rowCollectibleCount; j++)
            {
                AbstractCollectible template = aTemplateList[i + j];
                Texture2D texture = (Texture2D)aRDataList[i + j].target;
                // A template counts as unlocked when any unlocked collectible has the same
                // referenceId.
                bool unlocked = aUnlockedList.Any(collectible => collectible.Template.referenceId == template.referenceId);
                bool selected = template.referenceId == aSelectedCollectible.referenceId;

                CollectibleButtonData buttonData = new CollectibleButtonData(template, texture, unlocked, selected);
                buttonDataList.Add(buttonData);

                if (selected)
                {
                    mSelectedCollectible = buttonData;
                }
            }

            // Clicks go to Controller.OnCollectibleClicked. That sets the model target and comes
            // back here through OnModelUpdated.
            CollectibleRowData rowData = new CollectibleRowData(Controller.OnCollectibleClicked, buttonDataList);
            CollectibleRowScrollList.AddItem(new VirtualScrollEntry(CollectibleRowRData, rowData));
        }

        ShowCollectiblePannel();
    }

    private void SelectCollectible(int aReferenceId)
    {
        List<IVirtualScrollItemMetaData> metaDataList = CollectibleRowScrollList.GetMetaDataList();
        for (int i = 0, endi = metaDataList.Count; i < endi; i++)
        {
            IVirtualScrollItemMetaData metaData = metaDataList[i];

            // This is reassigned for each row, so it stays null if no row holds the id; the loop
            // stops at the first match.
            mSelectedCollectible = ((CollectibleRowData)metaData.Data).ButtonDataList.Find(data => data.Template.referenceId == aReferenceId);
            if (mSelectedCollectible == null)
            {
                continue;
            }

            mSelectedCollectible.Selected = true;
            break;
        }

        ShowCollectiblePannel();
    }

    private void ShowCollectiblePannel()
    {
        // With no selection, every panel is left as it was.
        if (mSelectedCollectible == null)
        {
            return;
        }

        for (int i = 0, endi = PannelPerRarity.Count; i < endi; i++)
        {
            CollectibleDetail collectiblePannel = PannelPerRarity[i];
            // Only the panel at index rarity − 1 stays active, and it is shown with condition
            // None; every other panel is hidden.
            bool isTargetPannel = i == mSelectedCollectible.Template.rarity - 1;

            collectiblePannel.gameObject.SetActive(isTargetPannel);

            if (isTargetPannel)
            {
                collectiblePannel.ShowCollectible(mSelectedCollectible.Template, ECollectibleCondition.None);
            }
        }
    }
}
