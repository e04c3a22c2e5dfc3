/*
 * Turns collection-screen input into model changes. A collectible click sets the model's target
 * and a tab click sets its condition. Close raises ScreenClosing and hides the screen. "Get more"
 * records the target in the active save state and opens the collectibles shop. From OnStart until
 * Destroy, the controller listens to the static shop open and close events and shows or hides the
 * showdown HUD components.
 */
using System;

using BelmeZa;


public class CollectibleCollectionController : BaseController<CollectibleCollectionModel, CollectibleCollectionView>
{
    public event Action ScreenClosing;

    protected override void OnStart()
    {
        ShopUtil.ShopOpened += OnShopOpened;
        ShopUtil.ShopClosed += OnShopClosed;
    }

    protected override void Destroy()
    {
        ShopUtil.ShopOpened -= OnShopOpened;
        ShopUtil.ShopClosed -= OnShopClosed;
    }

    public void OnCloseButtonClicked()
    {
        // ScreenClosing fires before the screen is hidden, so subscribers run while it is still
        // shown.
        if (ScreenClosing != null)
        {
            ScreenClosing();
        }
        ConManScreenManager.Instance.HideScreen(EScreen.CollectibleCollection);
    }

    public void OnCollectibleClicked(CollectibleButtonData aData)
    {
        Model.SetTargetCollectible(aData.Template.referenceId);
    }

    public void OnConditionTabClicked(int aCondition)
    {
        // The tab index from the UI is cast straight to ECollectibleCondition with no range check.
        Model.SetConditionTab((ECollectibleCondition)aCondition);
    }

    public void OnGetMoreClicked()
    {
        // The model's TargetId is stored as a "user" Collectible loot store item in the active
        // save state before the shop is opened.
        MonoSingleton<SaveModule>.Instance.ActiveSaveState.UserLootStoreItem = new GenericSaveState.LootStoreItemInfo("user", Model.TargetId, GenericSaveState.LootStoreItemType.Collectible);
        MonoSingleton<ShopModule>.Instance.OpenShop(EShop.Collectibles);
    }

    private static void OnShopOpened()
    {
        ShowdownHUDController hGetIntoItScreen = (ShowdownHUDController)MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown);
        hGetIntoItScreen.ShowAllComponent();
    }

    private static void OnShopClosed()
    {
        // When several shops are open, closing one leaves the HUD as it is; components are hidden
        // only once HasOpenShop is false.
        if (ShopUtil.HasOpenShop)
        {
            return;
        }

        ShowdownHUDController hGetIntoItScreen = (ShowdownHUDController)MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown);
        hGetIntoItScreen.HideAllComponent();
    }

}
