/*
 * Builds the set of missions a user can be given and picks one at random by weight.
 * RefreshAvailableTemplates maps each enabled Mission template by EMission.
 * RefreshAvailableMissions then keeps the enabled entries of the active mission group that pass
 * the level limits. It must run after the template refresh, because an entry is kept only if its
 * mission is in that map. GetRandomNonActiveMission draws from the kept entries, leaving out
 * missions already active.
 */
using System.Collections.Generic;
using com.garrarel.conman.mission.group;
using com.garrarel.conman.mission.type;
using BelmeZa;
using UnityEngine;

public class MissionModuleProvider : MonoBehaviour
{
    /// <summary>
    /// When false, missions are offered at any user level.
    /// </summary>
    public bool IsMissionRestrictions = true;

    private readonly List<MissionProbability>  mAvailableMissionList          = new List<MissionProbability>();
    private readonly Dictionary<EMission, Mission> mMissionReferenceIdToTemplateMap = new Dictionary<EMission, Mission>(EnumComparer.MissionEnumComparer);

    public void RefreshAvailableTemplates()
    {
        // Dictionary.Add throws if two enabled templates share a referenceId.
        mMissionReferenceIdToTemplateMap.Clear();

        List<Mission> templates = MonoSingleton<TemplateManager>.Instance.GetTemplateList<Mission>();
        for (int i = 0, length = templates.Count; i < length; i++)
        {
            Mission template = templates[i];
            if (!template.enabled)
            {
                continue;
            }

            mMissionReferenceIdToTemplateMap.Add((EMission)template.referenceId, template);
        }
    }

    public void RefreshAvailableMissions()
    {
        mAvailableMissionList.Clear();
        StoreAvailableMissionProbabilities();

        MonoSingleton<MissionModule>.Instance.Log.Log("Missions available to the User: " + mAvailableMissionList.Count);
    }

    public Mission GetAvailableMission(EMission aMissionId)
    {
        Mission availableMission;
        // Returns null when the mission has no enabled template.
        mMissionReferenceIdToTemplateMap.TryGetValue(aMissionId, out availableMission);
        return availableMission;
    }

    public EMission GetRandomNonActiveMission(List<EMission> aActiveMissionList)
    {
        List<MissionProbability> nonActiveMissionProbabilities = mAvailableMissionList.FindAll(x => !aActiveMissionList.Contains((EMission)x.missionReferenceId));

        double totalWeight = 0;
        int    noOfMissionProbabilities = nonActiveMissionProbabilities.Count;
        for (int i = 0; i < noOfMissionProbabilities; i++)
        {
            MissionProbability missionProbability = nonActiveMissionProbabilities[i];
            if (!missionProbability.enabled)
            {
                continue;
            }

            totalWeight += missionProbability.weight;
        }

        // Weighted draw; with weights 2, 3 and 5 the total is 10, and a dice of 4.2 passes 2, then
        // stops at 5 and picks the second entry.
        float dice = Random.Range(0.0f, (float)totalWeight);

        totalWeight = 0;
        for (int i = 0; i < noOfMissionProbabilities; i++)
        {
            MissionProbability missionProbability = nonActiveMissionProbabilities[i];
            if (!missionProbability.enabled)
            {
                continue;
            }

            totalWeight += missionProbability.weight;
            if (totalWeight > dice)
            {
                return (EMission)missionProbability.missionReferenceId;
            }
        }

        // Reached when no entry is left after the active missions are excluded.
        return EMission.None;
    }

    private void StoreAvailableMissionProbabilities()
    {
        int activeGroupId = MonoSingleton<MissionModule>.Instance.Configuration.activeGroupReferenceId;

        // The active group comes from the module configuration's activeGroupReferenceId.
        MissionGroup missionGroup = MonoSingleton<TemplateManager>.Instance.GetTemplateList<MissionGroup>().Find(x => x.referenceId == activeGroupId);
        missionGroup.missionList.ForEach(CheckMissionAvailabilityPredicate);
    }

    private void CheckMissionAvailabilityPredicate(MissionProbability aMissionProbability)
    {
        if (!aMissionProbability.enabled)
        {
            return;
        }

        if (!IsMissionRestrictions)
        {
            StoreMissionProbability(aMissionProbability);
            return;
        }

        byte userLevel = MonoSingleton<InventoryModule>.Instance.UserLevel;
        // An entry is kept when userLevel is at least levelRequirement and, if maximumLevel is
        // set, at most maximumLevel.
        if (aMissionProbability.levelRequirement > userLevel)
        {
            return;
        }

        // A maximumLevel of 0 means no upper bound; for example, level 7 with requirement 5 passes
        // with max 0 but fails with max 6.
        if (aMissionProbability.maximumLevel != 0)
        {
            if (userLevel <= aMissionProbability.maximumLevel)
            {
                StoreMissionProbability(aMissionProbability);
            }
        }
        else
        {
            StoreMissionProbability(aMissionProbability);
        }
    }

    private void StoreMissionProbability(MissionProbability aMissionProbability)
    {
        EMission missionId = (EMission)aMissionProbability.missionReferenceId;
        if (!mMissionReferenceIdToTemplateMap.ContainsKey(missionId))
        {
            return;
        }

        mAvailableMissionList.Add(aMissionProbability);
    }
}
