/*
 * Keeps the hired staff of three types, each in its own list of StaffMember components on this
 * object's game object, together with the staff configurations read from templates and the tasks
 * that members are working on. FetchStaffConfigurations has to run before hiring, pricing,
 * currency or naming is used, because those read the configuration without a null check; the slot
 * queries give 0 or null instead. LoadStaff rebuilds the lists and tasks from a GenericSaveState,
 * and SaveStaff writes them back. Hiring raises StaffMemberAdded. Removing a member also drops its
 * task, since tasks are keyed by the member's unique id.
 */
using System;
using System.Collections.Generic;
using com.garrarel.conman.character.type;
using com.garrarel.conman.inventory.staff;
using com.garrarel.conman.inventory.staff.maintenance.configuration;
using com.garrarel.conman.inventory.staff.promo.configuration;
using com.garrarel.conman.inventory.staff.security.configuration;
using BelmeZa;
using NCalc;
using UnityEngine;

/// <summary>
/// The staff part of the inventory: the hired members of each type (maintenance, promo, security),
/// the slots the level unlocks, hiring prices, and the tasks the members are on.
/// </summary>
public partial class InventoryModule
{
    /// <summary>
    /// Raised on hiring with the new member's type, data and the hirer's callback, which is to be
    /// called back with the member's id once it is in the convention.
    /// </summary>
    public event Action<EStaffs, StaffMemberData, Action<int>> StaffMemberAdded;
    /// <summary>
    /// Raised by CompleteTask after the task is flagged as completed; it is not raised for a task
    /// that AddNewActiveTask creates already completed.
    /// </summary>
    public event Action<StaffTaskData> TaskCompleted;
    /// <summary>
    /// Raised at most once per level change, however many staff types gain a slot.
    /// </summary>
    public event Action StaffSlotUnlocked;

    /// <summary>
    /// Each list is in hire order, and AddStaff uses its count to choose which configured slot the
    /// next hire comes from.
    /// </summary>
    private readonly List<StaffMember> mMaintenanceStaffList = new List<StaffMember>();
    private readonly List<StaffMember> mPromoStaffList = new List<StaffMember>();
    private readonly List<StaffMember> mSecurityStaffList = new List<StaffMember>();

    public MaintenanceStaffConfiguration MaintenanceStaffConfiguration { get; private set; }
    public PromoStaffConfiguration PromoStaffConfiguration { get; private set; }
    public SecurityStaffConfiguration SecurityStaffConfiguration { get; private set; }

    /// <summary>
    /// Holds at most one task per staff member as long as tasks are added through AddNewActiveTask,
    /// which removes the member's old task first.
    /// </summary>
    public List<StaffTaskData> ActiveTaskList { get; private set; } = new List<StaffTaskData>();

    public int OwnedMaintenanceStaffMembersCount { get { return mMaintenanceStaffList.Count; } }
    public int OwnedPromoStaffMembersCount { get { return mPromoStaffList.Count; } }
    public int OwnedSecurityStaffMembersCount { get { return mSecurityStaffList.Count; } }

    /// <summary>
    /// The slots of the type unlocked at the current level (hired or not).
    /// </summary>
    public int AvailableMaintenanceStaffMembersCount { get { return CountUnlockedSlots(GetSlots(EStaffs.Maintenance)); } }
    public int AvailablePromoStaffMembersCount { get { return CountUnlockedSlots(GetSlots(EStaffs.Promo)); } }
    public int AvailableSecurityStaffMembersCount { get { return CountUnlockedSlots(GetSlots(EStaffs.Security)); } }

    /// <summary>
    /// Takes the first template of each configuration type; a type with no template leaves its
    /// property null.
    /// </summary>
    partial void FetchStaffConfigurations()
    {
        MaintenanceStaffConfiguration = MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<MaintenanceStaffConfiguration>();
        PromoStaffConfiguration = MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<PromoStaffConfiguration>();
        SecurityStaffConfiguration = MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<SecurityStaffConfiguration>();
    }

    /// <summary>
    /// Rebuilds the lists, so it can run on a module that is already loaded; a missing member list
    /// or task list in the save loads as empty.
    /// </summary>
    partial void LoadStaff(GenericSaveState aSaveState)
    {
        LoadStaffList(mMaintenanceStaffList, aSaveState.MaintenanceStaffMemberList);
        LoadStaffList(mPromoStaffList, aSaveState.PromoStaffMemberList);
        LoadStaffList(mSecurityStaffList, aSaveState.SecurityStaffMemberList);
        // Copies the saved list so that later changes to ActiveTaskList don't alter the save
        // state's list; the task objects themselves are shared.
        ActiveTaskList = aSaveState.TaskEventList != null ? new List<StaffTaskData>(aSaveState.TaskEventList) : new List<StaffTaskData>();
    }

    /// <summary>
    /// Writes snapshots made by each member's ToData, plus a copy of the task list that holds the
    /// same task objects.
    /// </summary>
    partial void SaveStaff(GenericSaveState aSaveState)
    {
        aSaveState.MaintenanceStaffMemberList = mMaintenanceStaffList.ConvertAll(member => member.ToData());
        aSaveState.PromoStaffMemberList = mPromoStaffList.ConvertAll(member => member.ToData());
        aSaveState.SecurityStaffMemberList = mSecurityStaffList.ConvertAll(member => member.ToData());
        aSaveState.TaskEventList = new List<StaffTaskData>(ActiveTaskList);
    }

    private void LoadStaffList(List<StaffMember> aList, List<StaffMemberData> aDataList)
    {
        // Destroys the old components before dropping them from the list, so a reload doesn't
        // leave stray StaffMember components on the object.
        aList.ForEach(member => Destroy(member));
        aList.Clear();
        if (aDataList != null)
        {
            aDataList.ForEach(data => aList.Add(CreateStaffMember(data)));
        }
    }

    /// <summary>
    /// Each member is a component on this module's own game object, filled from its saved data.
    /// </summary>
    private StaffMember CreateStaffMember(StaffMemberData aData)
    {
        StaffMember member = gameObject.AddComponent<StaffMember>();
        member.FromData(aData);
        return member;
    }

    /// <summary>
    /// Tells when a level reached opens a new staff slot.
    /// </summary>
    partial void OnUserLevelChanged(int aPreviousLevel)
    {
        foreach (EStaffs type in new[] { EStaffs.Maintenance, EStaffs.Promo, EStaffs.Security })
        {
            List<StaffSlot> slots = GetSlots(type);
            // A slot counts only if it opens within the levels just passed. Going from level 4 to
            // 6, a slot requiring 5 or 6 fires, but one requiring 4 was already open; when the
            // level goes down, no slot matches.
            if (slots != null && slots.Exists(slot => slot.requiredLevel > aPreviousLevel && slot.requiredLevel <= UserLevel))
            {
                StaffSlotUnlocked?.Invoke();
                return;
            }
        }
    }

    #region Slots
    /// <summary>
    /// Null when the type's configuration is missing or the type is none of the three.
    /// </summary>
    private List<StaffSlot> GetSlots(EStaffs aType)
    {
        switch (aType)
        {
            case EStaffs.Maintenance: return MaintenanceStaffConfiguration == null ? null : MaintenanceStaffConfiguration.staffSlotList;
            case EStaffs.Promo: return PromoStaffConfiguration == null ? null : PromoStaffConfiguration.staffSlotList;
            case EStaffs.Security: return SecurityStaffConfiguration == null ? null : SecurityStaffConfiguration.staffSlotList;
            default: return null;
        }
    }

    private int CountUnlockedSlots(List<StaffSlot> aSlots)
    {
        // Counts the slots whose required level has been reached: slots at 1, 3 and 8 with level 5
        // give 2.
        return aSlots == null ? 0 : aSlots.FindAll(slot => slot.requiredLevel <= UserLevel).Count;
    }

    /// <summary>
    /// The level at which the next slot of the type unlocks; 0 when no more slot is to come.
    /// </summary>
    public int NextLevelStaffUnlock(EStaffs aType)
    {
        int nextLevel = 0;
        List<StaffSlot> slots = GetSlots(aType);
        if (slots != null)
        {
            slots.ForEach(slot =>
            {
                // Keeps the smallest required level above the current one, with 0 meaning none
                // found yet: slots at 1, 8 and 6 with level 5 give 6.
                if (slot.requiredLevel > UserLevel && (nextLevel == 0 || slot.requiredLevel < nextLevel))
                {
                    nextLevel = slot.requiredLevel;
                }
            });
        }
        return nextLevel;
    }
    #endregion

    #region Hiring
    /// <summary>
    /// The price of the next hire: the configuration's formula with [x] the number of the hire
    /// (owned members + 1).
    /// </summary>
    private static int GetHiringCost(string aFormula, int aOwnedCount)
    {
        // A missing formula makes hiring free.
        if (string.IsNullOrEmpty(aFormula))
        {
            return 0;
        }
        Expression expression = new Expression(aFormula);
        // With a formula of 100 * x and two members owned, x is 3 and the price is 300.
        expression.Parameters["x"] = aOwnedCount + 1;
        return NCalcUtil.Evaluate(expression);
    }

    /// <summary>
    /// The price depends only on the owned count; it doesn't check that a slot is free.
    /// </summary>
    public int GetMaintenanceStaffCost() { return GetHiringCost(MaintenanceStaffConfiguration.hirePriceFormula, OwnedMaintenanceStaffMembersCount); }
    public int GetPromoStaffCost() { return GetHiringCost(PromoStaffConfiguration.hirePriceFormula, OwnedPromoStaffMembersCount); }
    public int GetSecurityStaffCost() { return GetHiringCost(SecurityStaffConfiguration.hirePriceFormula, OwnedSecurityStaffMembersCount); }

    public ECurrencyType GetMaintenanceStaffCurrencyType() { return (ECurrencyType)MaintenanceStaffConfiguration.hireCurrencyType; }
    public ECurrencyType GetPromoStaffCurrencyType() { return (ECurrencyType)PromoStaffConfiguration.hireCurrencyType; }
    public ECurrencyType GetSecurityStaffCurrencyType() { return (ECurrencyType)SecurityStaffConfiguration.hireCurrencyType; }

    public int AddMaintenanceStaff(Action<int> aCallback = null)
    {
        // AddStaff neither checks the slot limit nor charges the price.
        return AddStaff(EStaffs.Maintenance, mMaintenanceStaffList, MaintenanceStaffConfiguration.initialJobsRemaining,
            MaintenanceStaffConfiguration.maleNameLocalizationCount, MaintenanceStaffConfiguration.femaleNameLocalizationCount, aCallback);
    }

    public int AddPromoStaff(Action<int> aCallback = null)
    {
        return AddStaff(EStaffs.Promo, mPromoStaffList, PromoStaffConfiguration.initialJobsRemaining,
            PromoStaffConfiguration.maleNameLocalizationCount, PromoStaffConfiguration.femaleNameLocalizationCount, aCallback);
    }

    public int AddSecurityStaff(Action<int> aCallback = null)
    {
        return AddStaff(EStaffs.Security, mSecurityStaffList, SecurityStaffConfiguration.initialJobsRemaining,
            SecurityStaffConfiguration.maleNameLocalizationCount, SecurityStaffConfiguration.femaleNameLocalizationCount, aCallback);
    }

    /// <summary>
    /// Hires a member on a contract of the configured number of jobs: its character is drawn from
    /// the slot it fills, its name index from the names of its gender. Gives the new member's id.
    /// </summary>
    private int AddStaff(EStaffs aType, List<StaffMember> aList, int aJobs, int aMaleNameCount, int aFemaleNameCount, Action<int> aCallback)
    {
        List<StaffSlot> slots = GetSlots(aType);
        // The nth hire takes the nth slot, and hires past the last slot reuse the last one: with 3
        // slots and 5 owned, the index is 2. At least one slot must be configured.
        StaffSlot slot = slots[Mathf.Min(aList.Count, slots.Count - 1)];
        // Unity's integer Random.Range excludes its upper bound, so any character of the slot can
        // be drawn; the list must not be empty.
        int characterId = slot.possibleCharacterList[UnityEngine.Random.Range(0, slot.possibleCharacterList.Count)];
        AbstractCharacter character = MonoSingleton<DialogModule>.Instance.GetCharacterByReferenceIdentifier(characterId);
        // The character's gender is narrowed to a byte before the cast to EGender.
        int nameCount = (EGender)(byte)character.gender == EGender.Female ? aFemaleNameCount : aMaleNameCount;

        // The Max with 1 keeps the name range from being empty when no names are configured, which
        // gives index 0. A new hire is never permanent and starts with aJobs tasks remaining.
        StaffMemberData data = new StaffMemberData
        {
            UniqueId = SaveUtil.GetUniqueId(),
            CharacterReferenceIdentifier = characterId,
            NameIndex = UnityEngine.Random.Range(0, Mathf.Max(1, nameCount)),
            IsPermanent = false,
            RemainingTasks = aJobs
        };
        // The member is added to the list before the event fires, so handlers already see the new
        // counts.
        aList.Add(CreateStaffMember(data));

        // aCallback isn't called here; it is handed to the event's handlers along with the data.
        StaffMemberAdded?.Invoke(aType, data, aCallback);
        return data.UniqueId;
    }

    public void RemoveMaintenanceStaff(int aId) { RemoveStaff(mMaintenanceStaffList, aId); }
    public void RemovePromoStaff(int aId) { RemoveStaff(mPromoStaffList, aId); }
    public void RemoveSecurityStaff(int aId) { RemoveStaff(mSecurityStaffList, aId); }

    private void RemoveStaff(List<StaffMember> aList, int aId)
    {
        // An id not in the list leaves everything unchanged.
        StaffMember member = aList.Find(staff => staff.Id == aId);
        if (member == null)
        {
            return;
        }
        aList.Remove(member);
        Destroy(member);
        // The member's task is removed too, whether completed or not.
        RemoveActiveTask(aId);
    }

    public StaffMember GetMaintenanceStaffMemberById(int aId) { return mMaintenanceStaffList.Find(staff => staff.Id == aId); }
    public StaffMember GetPromoStaffMemberById(int aId) { return mPromoStaffList.Find(staff => staff.Id == aId); }
    public StaffMember GetSecurityStaffMemberById(int aId) { return mSecurityStaffList.Find(staff => staff.Id == aId); }

    /// <summary>
    /// Copies, so a caller may remove members while going through them.
    /// </summary>
    public List<StaffMember> OwnedMaintenanceStaffMemberList() { return new List<StaffMember>(mMaintenanceStaffList); }
    public List<StaffMember> OwnedPromoStaffMemberList() { return new List<StaffMember>(mPromoStaffList); }
    public List<StaffMember> OwnedSecurityStaffMemberList() { return new List<StaffMember>(mSecurityStaffList); }

    /// <summary>
    /// Keeps the saved member in step with the one in the convention (jobs left, permanence).
    /// </summary>
    public void UpdateStaffData(StaffProperties aProperties)
    {
        // Any type other than Promo or Security is looked up among the maintenance staff; an
        // unknown id is ignored.
        List<StaffMember> list = aProperties.Type == EStaffs.Promo ? mPromoStaffList
            : aProperties.Type == EStaffs.Security ? mSecurityStaffList : mMaintenanceStaffList;
        StaffMember member = list.Find(staff => staff.Id == aProperties.Id);
        if (member != null)
        {
            member.RemainingTaskCount = aProperties.RemainingTaskCount;
            member.IsPermanent = aProperties.IsPermanent;
        }
    }

    public string GetMaintenanceStaffNameFromIndex(int aIndex, EGender aGender)
    {
        return GetStaffName(aGender == EGender.Female ? MaintenanceStaffConfiguration.femaleNameLocalizationResourceFormat : MaintenanceStaffConfiguration.maleNameLocalizationResourceFormat, aIndex);
    }

    public string GetPromoStaffNameFromIndex(int aIndex, EGender aGender)
    {
        return GetStaffName(aGender == EGender.Female ? PromoStaffConfiguration.femaleNameLocalizationResourceFormat : PromoStaffConfiguration.maleNameLocalizationResourceFormat, aIndex);
    }

    public string GetSecurityStaffNameFromIndex(int aIndex, EGender aGender)
    {
        return GetStaffName(aGender == EGender.Female ? SecurityStaffConfiguration.femaleNameLocalizationResourceFormat : SecurityStaffConfiguration.maleNameLocalizationResourceFormat, aIndex);
    }

    private static string GetStaffName(string aFormat, int aIndex)
    {
        // The index fills the {0} placeholder of the configured format, and the result is passed
        // to EUiStringId.GetString.
        return EUiStringId.GetString(string.Format(aFormat, aIndex));
    }
    #endregion

    #region Tasks
    /// <summary>
    /// Puts the member on a task (replacing a task it had); a task that ends when it starts is
    /// completed at once.
    /// </summary>
    public StaffTaskData AddNewActiveTask(int aReferenceId, int aStaffId, int aTargetId, double aStartTimestamp, double aEndTimestamp)
    {
        // Clears the member's earlier task first, which keeps one task per member.
        RemoveActiveTask(aStaffId);
        // A task that ends no later than it starts, such as one of zero length, is complete as
        // soon as it is created.
        StaffTaskData task = new StaffTaskData
        {
            ReferenceIdentifier = aReferenceId,
            StaffMemberUniqueId = aStaffId,
            TargetUniqueId = aTargetId,
            StartTimestamp = aStartTimestamp,
            EndTimestamp = aEndTimestamp,
            IsCompleted = aEndTimestamp <= aStartTimestamp
        };
        ActiveTaskList.Add(task);
        return task;
    }

    /// <summary>
    /// Marks the member's task done; it stays listed until its reward is taken (RemoveActiveTask).
    /// </summary>
    public void CompleteTask(int aStaffId)
    {
        // Only the member's first task is flagged; a member with no task is ignored.
        StaffTaskData task = ActiveTaskList.Find(data => data.StaffMemberUniqueId == aStaffId);
        if (task == null)
        {
            return;
        }
        task.IsCompleted = true;
        TaskCompleted?.Invoke(task);
    }

    public void RemoveActiveTask(int aStaffId)
    {
        // Removes every task of the member, and does nothing when there is none.
        ActiveTaskList.RemoveAll(data => data.StaffMemberUniqueId == aStaffId);
    }
    #endregion
}
