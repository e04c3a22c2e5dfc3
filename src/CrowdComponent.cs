using System;
using System.Collections.Generic;
using com.garrarel.conman.character.type;
using com.garrarel.conman.convention.attendee;
using BelmeZa.Extension.Dotnet;
using BelmeZa;
using UnityEngine;

/// <summary>
/// Holds every character of the convention floor: the attendees, the staff, the superfans, the
/// event characters (troublemakers, sick guys, Marco and Polo, Karen, Jerry, the fairy guy) and the
/// containers they are parented to. Spawns them (the attendees flow lets attendants in over time by
/// hype tier), keeps their lists and relays the crowd events (fan appeared, capacity full,
/// maintenance and vomit clean-up completed, staff tasks).
/// </summary>
public class CrowdComponent : MonoBehaviour
{
    public static CrowdComponent Instance { get; private set; }

    public ConventionComponent ConventionComponent;

    public GameObject VIPContainer;
    public GameObject AlienContainer;
    public GameObject CrittersContainer;
    public GameObject StaffContainer;
    public GameObject AttendantContainer;

    public GameObject m_MaintenanceStaffPrefab;
    public GameObject m_SecurityStaffPrefab;
    public GameObject m_PromoStaffPrefab;
    public GameObject m_TroubleMakerPrefab;
    public GameObject m_SickGuyPrefab;
    public GameObject m_SuperfanPrefab;
    public GameObject m_MarcoPoloPrefab;
    public GameObject m_JerryPrefab;

    public KarenController Karen;
    public JerryController Jerry;
    public FairyGuyController FairyGuy;

    public readonly List<AttendantController> Attendees = new List<AttendantController>();
    public readonly List<AbstractStaffController> StaffList = new List<AbstractStaffController>();
    public readonly List<TroubleMakerController> TroubleMakerList = new List<TroubleMakerController>();
    public readonly List<SickGuyController> SickGuyList = new List<SickGuyController>();
    public readonly List<SuperfanController> SuperfanControllerList = new List<SuperfanController>();

    public event Action<ConventionFloorObject, ETasks> FacilityMaintenanceCompleted;
    public event Action<VomitController> VomitCleanUpCompleted;
    public event Action CapacityFullRequested;
    public event Action FanAppeared;
    public event Action<AbstractStaffController, ETasks> OnTaskCompleted;

    /// <summary>
    /// When set (cheat), the crowd grows up to the configuration's hard cap whatever the level.
    /// </summary>
    public bool IsHardCapLimitForced { get; set; }

    /// <summary>
    /// The most attendees the convention lets in: the configuration's initial maximum crowd plus the
    /// user level's addition, at most the hard cap.
    /// </summary>
    public int MaximumCrowd
    {
        get
        {
            ConventionModule lConventionModule = MonoSingleton<ConventionModule>.Instance;
            int lAddition = lConventionModule.GetConventionLevel(MonoSingleton<InventoryModule>.Instance.UserLevel).maxAttendantsAddition;
            return IsHardCapLimitForced ? lConventionModule.Configuration.maximumCrowdHardCap
                : Mathf.Min(lConventionModule.Configuration.initialMaximumCrowd + lAddition, lConventionModule.Configuration.maximumCrowdHardCap);
        }
    }

    private bool mCapacityFullRaised;

    /// <summary>
    /// Convention seconds since the attendees flow last let someone in.
    /// </summary>
    private float mFlowElapsedTime;

    public int AttendenceCount
    {
        get { return Attendees.Count; }
    }

    private void Awake()
    {
        Instance = this;
        if (ConventionComponent == null)
        {
            ConventionComponent = GetComponent<ConventionComponent>();
        }
        if (MonoSingleton<InventoryModule>.IsInstantiated)
        {
            MonoSingleton<InventoryModule>.Instance.StaffMemberAdded += OnStaffMemberAdded;
        }
        if (MonoSingleton<ConventionModule>.IsInstantiated)
        {
            MonoSingleton<ConventionModule>.Instance.ConventionLaunched += SpawnHiredStaff;
        }
    }

    private void Start()
    {
        if (Karen == null)
        {
            Karen = FindObjectOfType<KarenController>();
        }
        if (FairyGuy == null)
        {
            FairyGuy = FindObjectOfType<FairyGuyController>();
        }
        if (Jerry == null)
        {
            Jerry = FindObjectOfType<JerryController>();
        }
        // Jerry comes with the missions (MissionModule spawns him when they unlock); a game loaded
        // with them unlocked has him from the start.
        if (MonoSingleton<MissionModule>.IsInstantiated && MonoSingleton<MissionModule>.Instance.IsMissionsAvailable)
        {
            SpawnJerry();
        }
        // The unlocked superfans walk the floor (SuperfanModule spawns one as it unlocks).
        if (MonoSingleton<SuperfanModule>.IsInstantiated)
        {
            MonoSingleton<SuperfanModule>.Instance.GetUnlockedSuperfanList().ForEach(SpawnSuperfanController);
        }
    }

    private void Update()
    {
        // Characters destroy themselves when they leave the convention.
        Attendees.RemoveAll(attendant => attendant == null);
        StaffList.RemoveAll(staff => staff == null);
        TroubleMakerList.RemoveAll(troubleMaker => troubleMaker == null);
        SickGuyList.RemoveAll(sickGuy => sickGuy == null);
        SuperfanControllerList.RemoveAll(superfan => superfan == null);
        // The convention is full past fullConventionThreshold percent of the maximum crowd; it tells
        // so once each time the crowd reaches it.
        bool lIsFull = Attendees.Count * 100 >= MaximumCrowd * MonoSingleton<ConventionModule>.Instance.Configuration.fullConventionThreshold;
        if (lIsFull && !mCapacityFullRaised)
        {
            CapacityFullRequested.Raise();
        }
        mCapacityFullRaised = lIsFull;
        UpdateAttendeesFlow();
    }

    private void OnDestroy()
    {
        if (MonoSingleton<InventoryModule>.IsInstantiated)
        {
            MonoSingleton<InventoryModule>.Instance.StaffMemberAdded -= OnStaffMemberAdded;
        }
        if (MonoSingleton<ConventionModule>.IsInstantiated)
        {
            MonoSingleton<ConventionModule>.Instance.ConventionLaunched -= SpawnHiredStaff;
        }
        FacilityMaintenanceCompleted = null;
        VomitCleanUpCompleted = null;
        CapacityFullRequested = null;
        FanAppeared = null;
        OnTaskCompleted = null;
        if (Instance == this)
        {
            Instance = null;
        }
    }

    #region Attendees

    public AttendantController SpawnAttendant()
    {
        if (Attendees.Count >= MaximumCrowd)
        {
            return null;
        }

        GameObject prefab = (GameObject)MonoSingleton<ResourceModule>.Instance.Crowd.GetAttendantPrefab().target;
        AttendantController attendant = Spawn<AttendantController>(prefab, AttendantContainer);
        Attendees.Add(attendant);
        return attendant;
    }

    /// <summary>
    /// Spawns an attendant who is a fan of aTheme whatever the roll.
    /// </summary>
    public AttendantController SpawnFan(EBoothTheme aTheme)
    {
        GameObject prefab = (GameObject)MonoSingleton<ResourceModule>.Instance.Crowd.GetAttendantPrefab().target;
        AttendantController attendant = Spawn<AttendantController>(prefab, AttendantContainer);
        attendant.m_ForcedFan = true;
        attendant.m_ForcedThemeFan = aTheme;
        Attendees.Add(attendant);
        FanAppeared.Raise();
        return attendant;
    }

    #endregion

    #region Attendees flow

    /// <summary>
    /// The flow tier of the convention's hype: the first entry of attendeesFlowList (they run by
    /// rising hype limit) whose limit the hype is under, the last one past them all; null without
    /// entries.
    /// </summary>
    public AttendeesFlow CurrentAttendeesFlow
    {
        get
        {
            ConventionModule lConventionModule = MonoSingleton<ConventionModule>.Instance;
            List<AttendeesFlow> lFlowList = lConventionModule.Configuration.attendeesFlowList;
            if (lFlowList == null || lFlowList.Count == 0)
            {
                return null;
            }
            AttendeesFlow lFlow = lFlowList.Find(flow => lConventionModule.Hype < flow.hypeLimit);
            return lFlow ?? lFlowList[lFlowList.Count - 1];
        }
    }

    /// <summary>
    /// While the convention runs, gives the tier's difficulty addition to the game events and, every
    /// spawnInterval seconds of convention time (stopped by a pause), lets in one attendant or, at
    /// groupSpawnPercentage percent, a group of minimumGroupMembers to maximumGroupMembers.
    /// </summary>
    private void UpdateAttendeesFlow()
    {
        if (!MonoSingleton<ConventionModule>.Instance.IsInConvention)
        {
            return;
        }

        AttendeesFlow lFlow = CurrentAttendeesFlow;
        if (lFlow == null)
        {
            return;
        }

        MonoSingleton<GameEventModule>.Instance.SetCurrentAttendantFlowDifficulty(lFlow.difficultyAddition);

        mFlowElapsedTime += MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.Convention).DeltaTime;
        if (mFlowElapsedTime < lFlow.spawnInterval)
        {
            return;
        }

        mFlowElapsedTime = 0f;
        if (UnityEngine.Random.Range(0f, 100f) < lFlow.groupSpawnPercentage)
        {
            SpawnAttendantGroup(UnityEngine.Random.Range(lFlow.minimumGroupMembers, lFlow.maximumGroupMembers + 1));
        }
        else
        {
            SpawnAttendant();
        }
    }

    /// <summary>
    /// Lets in aCount attendants as one AttendantGroup, the first its leader; each member leaves the
    /// group as it leaves the convention and the group goes with the last one. Stops where the cap
    /// refuses one.
    /// </summary>
    private void SpawnAttendantGroup(int aCount)
    {
        AttendantGroup lGroup = null;
        for (int i = 0; i < aCount; i++)
        {
            AttendantController lAttendant = SpawnAttendant();
            if (lAttendant == null)
            {
                return;
            }
            if (lGroup == null)
            {
                lGroup = new GameObject("AttendantGroup").AddComponent<AttendantGroup>();
                lGroup.transform.SetParent(transform, false);
            }
            GroupMember lMember = lAttendant.GetComponent<GroupMember>();
            if (lMember == null)
            {
                lMember = lAttendant.gameObject.AddComponent<GroupMember>();
            }
            lGroup.AddMember(lMember);
            lAttendant.AttendantLeftConvention += aAttendant => lGroup.RemoveMember(lMember);
        }
    }

    #endregion

    #region Event characters

    public TroubleMakerController SpawnTroubleMaker(int aUniqueId)
    {
        TroubleMakerController troubleMaker = Spawn<TroubleMakerController>(m_TroubleMakerPrefab, AttendantContainer);
        // -1 asks for a fresh id; a reload passes the saved one.
        troubleMaker.UniqueId = aUniqueId < 0 ? SaveUtil.GetUniqueId() : aUniqueId;
        TroubleMakerList.Add(troubleMaker);
        return troubleMaker;
    }

    public void RemoveTroubleMaker(TroubleMakerController aTroubleMaker)
    {
        TroubleMakerList.Remove(aTroubleMaker);
    }

    public SickGuyController SpawnSickGuy(GameEvent5 aGameEvent)
    {
        SickGuyController sickGuy = Spawn<SickGuyController>(m_SickGuyPrefab, AttendantContainer);
        sickGuy.GameEvent = aGameEvent;
        sickGuy.UniqueId = SaveUtil.GetUniqueId();
        SickGuyList.Add(sickGuy);
        sickGuy.LeftConvention += () => SickGuyList.Remove(sickGuy);
        return sickGuy;
    }

    public MarcoPoloController SpawnMarcoPolo(AbstractCharacter aCharacter)
    {
        MarcoPoloController marcoPolo = Spawn<MarcoPoloController>(m_MarcoPoloPrefab, AttendantContainer);
        marcoPolo.Character = aCharacter;
        return marcoPolo;
    }

    /// <summary>
    /// Jerry is spawned once; later calls keep the one already on the floor.
    /// </summary>
    public void SpawnJerry()
    {
        if (Jerry != null)
        {
            return;
        }
        Jerry = Spawn<JerryController>(m_JerryPrefab, AttendantContainer);
    }

    public void SpawnSuperfanController(Superfan aSuperfan)
    {
        SuperfanController superfan = Spawn<SuperfanController>(m_SuperfanPrefab, VIPContainer);
        superfan.Initialize(aSuperfan);
        SuperfanControllerList.Add(superfan);
    }

    #endregion

    #region Staff

    public AbstractStaffController GetStaffById(int aStaffId)
    {
        return StaffList.Find(staff => staff.Properties.Id == aStaffId);
    }

    public List<AbstractStaffController> GetMaintenanceStaffList()
    {
        return StaffList.FindAll(staff => staff.Properties.Type == EStaffs.Maintenance);
    }

    public List<AbstractStaffController> GetSecurityStaffList()
    {
        return StaffList.FindAll(staff => staff.Properties.Type == EStaffs.Security);
    }

    public List<AbstractStaffController> GetPromoStaffList()
    {
        return StaffList.FindAll(staff => staff.Properties.Type == EStaffs.Promo);
    }

    /// <summary>
    /// Cheat: every staff member ends its contract after its next task.
    /// </summary>
    public void SetAllStaffsRemainingTaskCountTo1()
    {
        StaffList.ForEach(staff => staff.Properties.RemainingTaskCount = 1);
    }

    /// <summary>
    /// Called by a staff member when a task is assigned to it and again when the task ends.
    /// </summary>
    public void TaskWasAssigned(AbstractStaffController aStaff, ETasks aTask)
    {
        OnTaskCompleted.SafeInvokeExt(aStaff, aTask);
    }

    public void CompleteFacilityMaintenance(ConventionFloorObject aFloorObject, ETasks aTask)
    {
        FacilityMaintenanceCompleted.SafeInvokeExt(aFloorObject, aTask);
    }

    public void CompleteVomitCleanUp(VomitController aVomit)
    {
        VomitCleanUpCompleted.SafeInvokeExt(aVomit);
    }

    /// <summary>
    /// A staff member hired in the inventory walks onto the floor.
    /// </summary>
    private void OnStaffMemberAdded(EStaffs aType, StaffMemberData aData, Action<int> aCallback)
    {
        GameObject prefab;
        switch (aType)
        {
            case EStaffs.Maintenance: prefab = m_MaintenanceStaffPrefab; break;
            case EStaffs.Security: prefab = m_SecurityStaffPrefab; break;
            case EStaffs.Promo: prefab = m_PromoStaffPrefab; break;
            default: return;
        }
        AbstractStaffController staff = Spawn<AbstractStaffController>(prefab, StaffContainer);
        staff.Properties.Type = aType;
        StaffList.Add(staff);
        staff.Init(aData, aCallback);
    }

    /// <summary>
    /// The staff of the save walk onto the floor when the convention launches (its booths are then
    /// in place), each back on the task it had.
    /// </summary>
    private void SpawnHiredStaff()
    {
        InventoryModule inventory = MonoSingleton<InventoryModule>.Instance;
        SpawnHiredStaff(EStaffs.Maintenance, inventory.OwnedMaintenanceStaffMemberList());
        SpawnHiredStaff(EStaffs.Security, inventory.OwnedSecurityStaffMemberList());
        SpawnHiredStaff(EStaffs.Promo, inventory.OwnedPromoStaffMemberList());
    }

    private void SpawnHiredStaff(EStaffs aType, List<StaffMember> aMemberList)
    {
        foreach (StaffMember member in aMemberList)
        {
            StaffTaskData task = MonoSingleton<InventoryModule>.Instance.ActiveTaskList.Find(data => data.StaffMemberUniqueId == member.Id);
            ConventionFloorObject target = task == null ? null : MonoSingleton<ConventionEditorModule>.Instance.ConventionFloorObjectList.Find(item => item.UniqueId == task.TargetUniqueId);
            if (task != null && task.TargetUniqueId >= 0 && target == null)
            {
                // Its target is gone: the task is dropped and the member wanders.
                MonoSingleton<InventoryModule>.Instance.RemoveActiveTask(member.Id);
                task = null;
            }
            OnStaffMemberAdded(aType, member.ToData(), task == null ? null : (Action<int>)(id => ResumeTask(GetStaffById(id), task, target)));
        }
    }

    /// <summary>
    /// A task that ended while the game was closed ends now, its target (garbage bin, toilets)
    /// cleared; one still running goes on at its target for the time it has left.
    /// </summary>
    private void ResumeTask(AbstractStaffController aStaff, StaffTaskData aTask, ConventionFloorObject aTarget)
    {
        GarbageBin garbageBin = aTarget != null ? aTarget.GetComponent<GarbageBin>() : null;
        ToiletController toilet = aTarget != null ? aTarget.GetComponent<ToiletController>() : null;
        double now = MonoSingleton<TimeModule>.Instance.ServerTimestamp;
        if (aTask.IsCompleted || aTask.EndTimestamp <= now)
        {
            aTask.IsCompleted = true;
            aStaff.TryToAssignCompletedTask(aTask, garbageBin != null ? garbageBin.OnMaintenanceDone : toilet != null ? toilet.OnMaintenanceDone : (Action)null);
            return;
        }

        if (garbageBin != null) garbageBin.GetCleaned((MaintenanceStaffController)aStaff);
        else if (toilet != null) toilet.GetCleaned((MaintenanceStaffController)aStaff, aTask);
        else aStaff.TryToAssignTask((ETasks)aTask.ReferenceIdentifier, null);
        if (aStaff.TaskSystem.AssignedTask == null || aStaff.TaskSystem.SimpleTimer == null)
        {
            return;
        }
        aStaff.TaskSystem.AssignedTaskData.StartTimestamp = aTask.StartTimestamp;
        aStaff.TaskSystem.AssignedTaskData.EndTimestamp = aTask.EndTimestamp;
        aStaff.TaskSystem.SimpleTimer.SetTimeLeft((float)((aTask.EndTimestamp - now) / 1000));
    }

    #endregion

    private T Spawn<T>(GameObject aPrefab, GameObject aContainer) where T : Component
    {
        GameObject instance = (GameObject)Instantiate(aPrefab);
        Transform parent = aContainer != null ? aContainer.transform : transform;
        instance.transform.SetParent(parent, false);
        return instance.GetComponent<T>();
    }
}
