/*
 * Links one VIP to the booth it sits on and relays its contract lifecycle. AssignVip parents the
 * VIP into the booth, stops its navigation, prices the booth's sales from the VIP's template and
 * subscribes to the VIP's expiry. On expiry, the booth's ContractExpired listeners fire while
 * AssignedVIP is still set, and only then is it cleared.
 */
using UnityEngine;

public class VIPSystem : MonoBehaviour
{
    public VIPController AssignedVIP;
    public Transform VIPSpot;

    private event System.Action mVIPAssigned;

    public event System.Action VIPAssigned
    {
        add
        {
            mVIPAssigned += value;
        }

        remove
        {
            mVIPAssigned -= value;
        }
    }
    
    private event System.Action<VIPSystem> mContractExpired;

    public event System.Action<VIPSystem> ContractExpired
    {
        add
        {
            mContractExpired += value;
        }

        remove
        {
            mContractExpired -= value;
        }
    }
    
    private void RaiseVIPAssigned()
    {
        if (mVIPAssigned != null) {
            mVIPAssigned();
        }
    }
    
    private void RaiseVIPContractExpired()
    {
        if (mContractExpired != null) {
            mContractExpired(this);
        }
    }

    public bool IsWrayBooth
    {
        get { return GetComponent<WrayBoothController>() != null; }
    }

    /// <summary>
    /// Only a booth that still holds a VIP sends it away and drops the subscription, so destroying
    /// an empty booth does nothing.
    /// </summary>
    private void OnDestroy()
    {
        if (AssignedVIP == null) {
            return;
        }

        AssignedVIP.LeaveConvention();
        AssignedVIP.ContractExpired -= OnContractExpired;
        AssignedVIP = null;
    }
    
    public int BoothUniqueId
    {
        get
        {
            ConventionFloorObject lConventionFloorObject = GetComponent<ConventionFloorObject>();
            return lConventionFloorObject.UniqueId;
        }
    }
    
    public void AssignVip(VIPController vip)
    {
        AssignedVIP = vip;
        vip.AssignedBoothId = GetComponent<ConventionFloorObject>().UniqueId;
        vip.transform.SetParent(transform , false);
		// Navigation is turned off so the agent does not move the VIP away from the container
		// position set next; OnContractExpired turns it back on.
		vip.gameObject.GetComponent<UnityEngine.NavMeshAgent>().enabled = false;
        vip.transform.position = GetComponent<VipBoothController>().VipProperties.VipContainer.position;
        vip.ContractExpired += OnContractExpired;

        // Booths without a Merchand keep their pricing; the others sell at the VIP's incomePerSale
        // with the money cap lifted.
        Merchand lMerchand = GetComponent<Merchand>();
        if (lMerchand != null)
        {
            lMerchand.UnitPrice = vip.Template.incomePerSale;
            lMerchand.RemoveMaxMoneyCap();
        }

        RaiseVIPAssigned();
    }

    private void OnContractExpired(VIPController vip)
    {
        vip.ContractExpired -= OnContractExpired;
		vip.gameObject.GetComponent<UnityEngine.NavMeshAgent>().enabled = true;
        
        // Listeners are raised before AssignedVIP is cleared because VipBoothController reads the
        // expiring VIP's loot tables from it in its handler.
        RaiseVIPContractExpired();
        AssignedVIP = null;
    }
}
