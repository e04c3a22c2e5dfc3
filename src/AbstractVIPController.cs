/*
 * Runs a VIP character's hired contract against the server clock. StartContract marks the VIP
 * hired, activates every buff in its template and registers for updates. OnUpdate then recomputes
 * the remaining milliseconds and an elapsed fraction each tick, which the attached timer reads
 * through its provider. When time runs out, OnUpdate unregisters and calls EndContract, which
 * deactivates the same buffs. An edit-mode event scales the toggleable components in or out, and
 * the subscription and registration are undone on destroy.
 */
using System;
using UnityEngine;
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using com.garrarel.conman.vip.type;

using com.garrarel.conman.buff.type;
using com.garrarel.conman;

using Random = UnityEngine.Random;

public abstract class AbstractVIPController : AIController, IUpdatable
{
    public Action<AbstractVIPController> ConventionLeft;
    public SimpleTimer ContractTimer;
    public GameObject m_ContractTimerContainer;
    public GameObject[] m_ToggleableComponents;
    public double ContractActivationTimestamp;
    public double ContractExpirationTimestamp;
    private float mNormalizedRemainingTime;
    [ReadOnly]
    public double MillisecondsRemaining;

    protected bool mIsHired = false;
    protected bool mIsReady = false;

    public bool IsHired
    {
        get; protected set;
    }

    public virtual bool IsReady
    {
        get; protected set;
    }

    public float ContractRemainingTime
    {
        get { return ContractTimer.TimeLeft; }
        set { ContractTimer.TimeLeft = value; }
    }

    /// <summary>
    /// Converts the stored milliseconds to seconds, so 4500 becomes 4.5.
    /// </summary>
    public double ContractSecondReminaing
    {
        get { return MillisecondsRemaining / 1000; }
    }

    public float ContractInitialTime
    {
        get { return ContractTimer.InitialTime; }
    }

    public virtual float NormalizedContractTimeLeft
    {
        get { return ContractRemainingTime / ContractInitialTime; }
    }

    public EVip ReferenceIdentifier
    {
        get; set;
    }

    public VipSaveData SaveData
    {
        get; set;
    }

    /// <summary>
    /// Looked up from the VIP module by ReferenceIdentifier on each access, so the start and end
    /// methods can get null and skip the buffs.
    /// </summary>
    public Vip Template
    {
        get { return MonoSingleton<VipModule>.Instance.GetVipTemplate(ReferenceIdentifier);}
    }

    public void OnUpdate()
    {
        var lCurrentTimestamp = MonoSingleton<TimeModule>.Instance.ServerTimestamp;

        MillisecondsRemaining = ContractExpirationTimestamp - lCurrentTimestamp;
        // Fraction of the contract already elapsed: with activation 0, expiration 10000 and now
        // 2500, the result is 0.25. The timer receives this value through UpdateTimer.
        mNormalizedRemainingTime = (float)((lCurrentTimestamp - ContractActivationTimestamp)/(ContractExpirationTimestamp - ContractActivationTimestamp));

        if (MillisecondsRemaining > 0) return;

        // Unregistering before EndContract stops later ticks from ending the contract again.
        MonoSingleton<UpdateManager>.Instance.Unregister(this);
        EndContract();
    }

    private void Awake()
    {
        if (!ContractTimer)
        {
            ContractTimer = GetComponent<SimpleTimer>();
        }
        
        ContractTimer.Provider = new Func<float>(UpdateTimer);
        ContractTimer.IsReversed = true;

        MonoSingleton<ConventionEditorModule>.Instance.ToggleEditModeEventDelegate += HandleOnToggleEditMode;
        // Applies the current mode once, since the event only reports later changes. Components
        // are shown at scale one outside building mode and collapse to zero inside it.
        HandleOnToggleEditMode(!MonoSingleton<ConventionEditorModule>.Instance.IsInBuildingMode);
    }

    private float UpdateTimer()
    {
        return mNormalizedRemainingTime;
    }

    private void HandleOnToggleEditMode(bool aValue)
    {
        m_ToggleableComponents.ForEachExt((component) =>
        {
            component.transform.localScale = (aValue ? Vector3.one : Vector3.zero);
        });
    }

    protected void OnDestroy()
    {
        // The IsInstantiated checks make teardown touch each singleton only when an instance
        // exists.
        if (MonoSingleton<UpdateManager>.IsInstantiated)
        {
            MonoSingleton<UpdateManager>.Instance.Unregister(this);
        }

        if (MonoSingleton<ConventionEditorModule>.IsInstantiated)
        {
            MonoSingleton<ConventionEditorModule>.Instance.ToggleEditModeEventDelegate -= HandleOnToggleEditMode;
        }

        StopAllCoroutines();
        ContractTimer.StopAllCoroutines();
    }

    protected virtual void DestroySelf()
    {
        // The event fires before Destroy, so listeners still receive a live object.
        RaiseConventionLeft();
        Destroy(gameObject);        
    }

    public virtual void EndContract()
    {
        IsHired = false;
        m_ContractTimerContainer.SetActive(false);

        // The timer container is hidden even when no template is found.
        if (Template == null) return;

        Template.vipBuffList.ForEach((buff) =>
        {
            var lBuffRefID = (EBuff)MonoSingleton<TemplateManager>.Instance.GetTemplate<Buff>(buff).referenceId;
            MonoSingleton<BuffModule>.Instance.DeactivateBuff(lBuffRefID);
        });
    }

    public virtual void StartContract()
    {
        IsHired = true;
        // Without a template the method returns before Register, so OnUpdate never runs and the
        // contract never ends on its own.
        if (Template == null) return;

        Template.vipBuffList.ForEach((buff) =>
        {
            var lBuffRefID = (EBuff)MonoSingleton<TemplateManager>.Instance.GetTemplate<Buff>(buff).referenceId;
            MonoSingleton<BuffModule>.Instance.ActivateBuff(lBuffRefID);
        });

        MonoSingleton<UpdateManager>.Instance.Register(this);
    }

    private void RaiseConventionLeft()
    {
        if (ConventionLeft != null)
        {
            ConventionLeft(this);
        }
    }
}
