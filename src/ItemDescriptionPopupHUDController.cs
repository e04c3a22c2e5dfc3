/*
 * Shows an item description popup for either a convention floor object or a booth template. The
 * floor-object path stores the object, takes the hard currency, resolves the assigned VIP for VIP
 * booths, and asks the view to fill itself; the view then reads the VIP properties back. While a
 * floor object and currency are set, each frame colors both repair price labels by whether the
 * currency covers the build cost. Repairing takes two steps: the repair button opens a
 * confirmation, and the confirm button checks the price, speeds up the repair, charges the price
 * and tells the view.
 */
using UnityEngine;
using BelmeZa;
using com.garrarel.conman.buff.type;

using com.garrarel.conman.booth.type;

[RequireComponent(typeof(ItemDescriptionPopupHUDView))]
public class ItemDescriptionPopupHUDController : BaseController
{
    private Currency mCurrency;

    protected override void Destroy()
    {
    }

    protected void Update()
    {
        // Nothing is colored until the floor-object overload of DisplayPopup has set both the
        // currency and the floor object.
        if (mCurrency && ConventionFloorObject != null)
        {
            // With 40 currency and a build cost of 50, both labels turn red; at 50 or more they
            // are white.
            Color lColor = mCurrency.Quantity >= this.ConventionFloorObject.Template.buildCost ? Color.white : Color.red;
            View.m_ConventionRepairButtonPrice.color = lColor;
            View.m_ConventionConfirmRepairButtonPrice.color = lColor;
        }
    }

    protected override void CreateModel()
    {
        AddModel<ItemDescriptionPopupHUDModel>();
    }

    private ItemDescriptionPopupHUDModel Model { get { return this.mModel as ItemDescriptionPopupHUDModel; } }
    private ItemDescriptionPopupHUDView View { get { return this.mView as ItemDescriptionPopupHUDView; } }

    public ConventionFloorObject ConventionFloorObject { get; private set; }

    public VIPController SelectedVip { get; private set; }

    public void DisplayPopup(ConventionFloorObject aConventionObjectData)
    {
        this.ConventionFloorObject = aConventionObjectData;

        mCurrency = InventoryModule.Instance.HardCurrency;

        VIPSystem vipSystem = this.ConventionFloorObject.GetComponentInChildren<VIPSystem>();

        // SelectedVip changes only for a VIP booth that has an assigned VIP; otherwise it keeps
        // its earlier value.
        if (aConventionObjectData.BoothController.BoothType == EBoothType.Vip && 
            vipSystem.AssignedVIP  != null)
        {
            this.SelectedVip = VipModule.Instance.GetVipController(vipSystem.AssignedVIP.ReferenceIdentifier);
        }

        if (aConventionObjectData != null)
        {
            this.View.SetFloorObjectDescription();
        }

        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// This overload leaves the floor object, currency and SelectedVip as an earlier call left
    /// them.
    /// </summary>
    public void DisplayPopup(AbstractBooth aBoothTemplate)
    {
        if (aBoothTemplate != null)
        {
            this.View.SetFloorObjectDescription(aBoothTemplate);
        }

        this.gameObject.SetActive(true);
    }

    public void HidePopup()
    {
        this.View.StopAllCoroutines();
        this.gameObject.SetActive(false);
    }

    public string VipName
    {
        get
        {
            // These VIP properties expect SelectedVip to be set.
            EVip lVipId = SelectedVip.ReferenceIdentifier;
            // Wray takes its name from the shared Wray configuration instead of a per-VIP
            // template.
            string vipName = LocalizationDriver.Instance.GetStringOrElse(lVipId != EVip.Wray ? VipModule.Instance.GetVipTemplate(lVipId).nameLocalizationId : VipModule.Instance.WrayConfiguration.nameLocalizationId);
            return vipName;
        }
    }

    public string VipBuffDescription
    {
        get
        {
            EVip lVipId = SelectedVip.ReferenceIdentifier;
            // Only the first buff in the VIP's list is described.
            Buff lBuff = TemplateManager.Instance.GetTemplate<Buff>(VipModule.Instance.GetVipTemplate(lVipId).vipBuffList[0]);
            string lBuffName = LocalizationDriver.Instance.GetStringOrElse(lBuff.descriptionLocalizationId);
            return lBuffName;
        }
    }

    public float VipContractsRemainingTime
    {
        get { return this.SelectedVip.ContractRemainingTime; }
    }

    public double VipContractSecondReminaing
    {
        get
        {
            return SelectedVip.ContractSecondReminaing;
        }
    }

    public void OnRepairButtonClicked()
    {
        this.View.ToggleRepairStatus(true);
    }

    public void OnConfirmRepairButtonClicked()
    {
        // The price depends on the remaining repair time, not on the build cost used for the label
        // colors.
        int lPrice = EconomyModule.Instance.GetRepairCostForRemainingTime(this.ConventionFloorObject.RemainingRepairTime);
        if (mCurrency.Quantity < lPrice)
        {
            // When currency is short, the popup shows the price needed, and nothing is repaired or
            // charged.
            PopupManager.Instance.ShowNotEnoughCurrencyPopup(mCurrency.CurrencyType, lPrice, null);
            return;
        }

        this.ConventionFloorObject.SpeedUpRepairs();
        mCurrency.Substract(lPrice);
        View.OnSpeedUpRepairConfirmed();
    }

    public void OnCancelRepairButtonClicked()
    {
        this.View.ToggleRepairStatus(false);
    }
}
