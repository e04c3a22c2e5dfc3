/*
 * Central component of a superfan object. It holds the static template and the saved SuperfanData,
 * and passes rank-based stats to its required progression, picture, health and combat components.
 * Assigning Data refreshes those components from the current rank and then applies the time
 * elapsed since the saved timestamp. The same offline step runs again whenever the application
 * resumes. Awake must run before Initialize, because Initialize uses the combat component.
 */
using BelmeZa;
using System;
using UnityEngine;
using com.garrarel.conman.inventory.superfan.type;
using com.garrarel.conman.inventory.superfan.type.rank;
[RequireComponent(typeof(SuperfanProgression))]
[RequireComponent(typeof(SuperfanHealth))]
[RequireComponent(typeof(SuperfanPictureCollection))]
[RequireComponent(typeof(SuperfanCombatValue))]
public class Superfan : MonoBehaviour
{
    [ReadOnly] public com.garrarel.conman.inventory.superfan.type.Superfan Template;
    [SerializeField] [ReadOnly] private SuperfanData m_Data;
    public SuperfanData Data
    {
        get
        {
            return m_Data;
        }
        set
        {
            // UpdateData runs before ApplyOfflineEffect, so offline regeneration is capped at the
            // new rank's maximum health.
            m_Data = value;
            UpdateData();
            ApplyOfflineEffect();
        }
    }
    [HideInInspector] public SuperfanProgression Progression;
    [HideInInspector] public SuperfanPictureCollection PictureCollection;
    [HideInInspector] public SuperfanHealth Health;
    [HideInInspector] public SuperfanCombatValue CombatValue;
    public ESuperfan Id { get { return (ESuperfan)Template.referenceId; } }
    public string Identifier { get { return Template.referenceString; } }
    public string Name { get { return MonoSingleton<LocalizationDriver>.Instance.GetStringOrElse(Template.nameLocalizationId); } }
    public string Description { get { return MonoSingleton<LocalizationDriver>.Instance.GetStringOrElse(Template.descriptionLocalizationId); } }
    public ESuperfanRarity Rarity { get { return (ESuperfanRarity)Template.rarity; } }
    public EBoothTheme Theme { get { return (EBoothTheme)Template.theme; } }
    /// <summary>
    /// A locked superfan reports rank index 0 and a null rank, so callers must check that it is
    /// unlocked before using CurrentRank.
    /// </summary>
    public int CurrentRankIndex { get { return Progression.IsUnlocked ? Progression.Rank : 0; } }
    public SuperfanRank CurrentRank { get { return Progression.IsUnlocked ? Template.rankList[Progression.Rank] : null; } }

    private void Awake()
    {
        Progression = GetComponent<SuperfanProgression>();
        PictureCollection = GetComponent<SuperfanPictureCollection>();
        Health = GetComponent<SuperfanHealth>();
        CombatValue = GetComponent<SuperfanCombatValue>();
    }

    /// <summary>
    /// Starts from fresh data holding only the template id; the other fields keep their defaults
    /// until Data is assigned.
    /// </summary>
    public void Initialize(com.garrarel.conman.inventory.superfan.type.Superfan aTemplate)
    {
        Template = aTemplate;
        m_Data = new SuperfanData
        {
            ReferenceIdentifier = Template.referenceId
        };
        CombatValue.Initialize();
        MonoSingleton<ApplicationManager>.Instance.ApplicationResumed += OnApplicationResumed;
    }

    private void OnDestroy()
    {
        if (MonoSingleton<ApplicationManager>.IsInstantiated)
        {
            // The resume subscription is removed only while ApplicationManager still exists.
            MonoSingleton<ApplicationManager>.Instance.ApplicationResumed -= OnApplicationResumed;
        }
    }

    public void UpdateData()
    {
        // Locked superfans skip the refresh, so the components never receive the null CurrentRank.
        if (Progression.IsUnlocked == false)
        {
            return;
        }
        Progression.UpdateData(CurrentRank);
        PictureCollection.UpdateData(CurrentRank);
        Health.UpdateData(this, CurrentRank);
        CombatValue.UpdateData(CurrentRank);
    }

    private void ApplyOfflineEffect()
    {
        Progression.ApplyTokenProgress();
        if (!Progression.IsUnlocked)
        {
            return;
        }
        // Timestamp stores DateTime.ToBinary output; a zero value decodes to DateTime.MinValue,
        // which makes the elapsed span thousands of years long.
        var timeSpent = MonoSingleton<TimeModule>.Instance.ServerTime - DateTime.FromBinary(m_Data.Timestamp);
        PictureCollection.ApplyOfflineEffect(timeSpent);
        Health.ApplyOfflineEffect(timeSpent);
    }

    public void UpdateTimeStamp()
    {
        m_Data.Timestamp = MonoSingleton<TimeModule>.Instance.ServerTime.ToBinary();
    }

    private void OnApplicationResumed()
    {
        ApplyOfflineEffect();
    }
}
