/*
 * Shows one collectible in a grid cell. Initialize stores the data and the click callback, then
 * turns on the background for the collectible's rarity. It also shows the icon, dimmed to black
 * while the item is locked, and a breadcrumb when the item is unlocked and listed as new by
 * CollectibleModule. It then plays the Select or Unselect animator trigger. Initialize only
 * switches parts on, so Reset hides them all before the cell is reused for other data.
 * CollectibleButtonData carries the template, texture and flags; Initialize reads its mutable
 * Selected flag.
 */
using UnityEngine;
using UnityEngine.UI;

using BelmeZa;


public class CollectibleButton : MonoBehaviour
{
    public GameObject CommonBackground;
    public GameObject RareBackground;
    public GameObject LegendaryBackground;
    public RawImage CollectibleIcon;
    public GameObject LockedIcon;
    public GameObject BreadcrumbNotification;

    public CollectibleButtonData Data { get; private set; }

    private Animator mAnimator;
    private System.Action<CollectibleButtonData> mClickHandler;

    public void Initialize(CollectibleButtonData aData, System.Action<CollectibleButtonData> aClickHandler)
    {
        Data = aData;
        mClickHandler = aClickHandler;

        // The animator is fetched here, so Select and Unselect rely on Initialize having run
        // first.
        mAnimator = GetComponent<Animator>();

        // The rarity is cast from the template's number; any value other than Rare or Legendary
        // falls to the common background.
        switch ((ECollectibleRarity)(Data.Template.rarity))
        {
            case ECollectibleRarity.Rare:
                RareBackground.SetActive(true);
                break;
            case ECollectibleRarity.Legendary:
                LegendaryBackground.SetActive(true);
                break;
            default:
                CommonBackground.SetActive(true);
                break;
        }

        CollectibleIcon.texture = aData.Texture;
        CollectibleIcon.gameObject.SetActive(true);

        LockedIcon.SetActive(!aData.Unlocked);
        // The breadcrumb shows only if the collectible is unlocked and its referenceId is in the
        // module's new-collectible list, so locked items never show it.
        BreadcrumbNotification.SetActive(aData.Unlocked && MonoSingleton<CollectibleModule>.Instance.NewCollectibleReferenceIdList.Contains(aData.Template.referenceId));

        // The RawImage tint multiplies the texture, so black renders a locked item as a black
        // silhouette and white leaves it unchanged.
        CollectibleIcon.color = (aData.Unlocked) ? Color.white : Color.black;

        if (Data.Selected)
        {
            Select();
        }
        else
        {
            Unselect();
        }
    }

    public void Reset()
    {
        CommonBackground.SetActive(false);
        RareBackground.SetActive(false);
        LegendaryBackground.SetActive(false);
        CollectibleIcon.gameObject.SetActive(false);
        LockedIcon.SetActive(false);
        BreadcrumbNotification.SetActive(false);
    }

    public void OnButtonClicked()
    {
        // The selection animation starts before the handler runs, and the handler receives the
        // shared data object rather than the button.
        Select();
        mClickHandler(Data);
    }

    public void Select()
    {
        mAnimator.SetTrigger("Select");
    }

    public void Unselect()
    {
        mAnimator.SetTrigger("Unselect");
    }
}


/// <summary>
/// The view and the row buttons hold the same instance, so flipping Selected here is seen by the
/// next Initialize of any row built from it.
/// </summary>
public class CollectibleButtonData
{
    public com.garrarel.conman.collectible.type.AbstractCollectible Template;
    public Texture2D Texture;
    public bool Unlocked;
    public bool Selected;

    public CollectibleButtonData(com.garrarel.conman.collectible.type.AbstractCollectible aTemplate, Texture2D aTexture, bool aUnlocked, bool aSelected)
    {
        Template = aTemplate;
        Texture = aTexture;
        Unlocked = aUnlocked;
        Selected = aSelected;
    }
}
