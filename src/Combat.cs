/*
 * Runs one battle between a player team and an enemy team in a Unity scene. PrepareCombat builds
 * the view and both teams, fills them from scripted data or from the chosen rosters, preloads the
 * crowd and raises CombatSceneReady. LaunchCombat spawns every actor, starts the orb operator and
 * a per-frame loop, and raises CombatReady. Each frame the loop ages the actors that are not
 * knocked out and queues those ready to act; one performer at a time runs its action list, and
 * each action's callback starts the next. Touch reports from CDCore drive power-meter drags,
 * player-to-enemy target drags and defense taps, kept apart by touch id; once either team is
 * knocked out the combat ends and hands off to CombatModule after a delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using BelmeZa;
using UnityEngine;

/// <summary>
/// Acts as the ICombatActorHandler given to every actor it creates, and registers itself with
/// CDCore in Awake as both a command listener and a report listener.
/// </summary>
public class Combat : UnityBehaviour, ICombatActorHandler, ICDCommandListener, ICDReportListener
{
    /// <summary>
    /// Names of the two team GameObjects, created as children of this object in CreateCombatTeams.
    /// </summary>
    private const string PlayerTeamName = "PlayerTeam";
    private const string EnemyTeamName = "EnemyTeam";

    /// <summary>
    /// Pause in seconds after the last player actor spawns, before the enemies spawn.
    /// </summary>
    private const float IntervalBetweenSpawns = 1.0f;
    /// <summary>
    /// Wait after every actor has spawned, before the loop starts and CombatReady fires.
    /// </summary>
    private const float WaitAfterSpawns = 2.0f;
    /// <summary>
    /// Seconds used both as the music fade-out time and as the delay before CombatModule.EndCombat
    /// is called, so the two end together.
    /// </summary>
    private const float WaitAfterCombatEnded = 2.0f;

    /// <summary>
    /// World distance under which a touch's ground point picks a player actor or grabs the power
    /// meter.
    /// </summary>
    public float PlayerActorSelectionRange;
    /// <summary>
    /// World distance under which a dragging touch locks onto an enemy target.
    /// </summary>
    public float EnemyActorSelectionRange;
    public CombatPowerMeterOperator mCombatPowerMeterOperator;

    [ReadOnly] public int UniqueId;

    /// <summary>
    /// Raised at the end of CreateCrowdCoroutine, once the crowd has preloaded.
    /// </summary>
    public event Action CombatSceneReady;
    /// <summary>
    /// Raised by SpawnTeamMembersCoroutine after every actor has spawned and the loop has been
    /// resumed.
    /// </summary>
    public event Action CombatReady;
    /// <summary>
    /// Raised by EndCombat, guarded by mIsCombatEnded, before the loop is paused.
    /// </summary>
    public event Action CombatEnded;

    public CombatParameters CombatParameters { get; private set; }
    public CombatTeam PlayerTeam { get; private set; }
    public CombatTeam EnemyTeam { get; private set; }
    public CombatView View { get; private set; }

    /// <summary>
    /// Keeps the loop enumerator so Pause and Resume stop and continue the same iteration rather
    /// than starting a new one; it is created in Resume on first use.
    /// </summary>
    private IEnumerator mCombatLoopCoroutine;
    /// <summary>
    /// Actors that reported IsReadyToPerformActions during a loop pass, oldest first; AddUnique
    /// keeps an actor that is still waiting from being queued twice.
    /// </summary>
    private readonly List<CombatTeamMember> mReadyToPerformQueue = new List<CombatTeamMember>();
    /// <summary>
    /// Only one actor performs at a time; while this is non-null, CheckForNextCombatActions returns
    /// without dequeuing.
    /// </summary>
    private CombatTeamMember mCurrentPerformer;
    /// <summary>
    /// Copy of the performer's ActionList, made in LaunchPerformerActions and walked by
    /// mPerformerActionIndex from 0.
    /// </summary>
    private List<AbstractCombatActionData> mPerformerActionList;
    private int mPerformerActionIndex;

    /// <summary>
    /// Per touch id, the player actor that touch is dragging from, or the one it hovers during a
    /// power-meter drag; TOUCH_START inserts a null entry so the indexer reads in later cases find
    /// a key.
    /// </summary>
    Dictionary<int, CombatTeamMember> mCurrentPlayerSelections = new Dictionary<int, CombatTeamMember>();
    /// <summary>
    /// Per touch id, the enemy currently highlighted as that drag's target, or null.
    /// </summary>
    Dictionary<int, CombatTeamMember> mCurrentEnemySelections = new Dictionary<int, CombatTeamMember>();
    /// <summary>
    /// Set by EndCombat so its end sequence runs once, even though both turn completion and member
    /// deaths call CheckForCombatEnd.
    /// </summary>
    private bool mIsCombatEnded;

    /// <summary>
    /// Holds -1 whenever no touch owns the power-meter drag, as set in Awake and on release.
    /// </summary>
    private int mTouchIdPowerMeterDrag;         // Hack; Unity left the fact of selecting a touch id up to the developer so watch out for multiline bugs with touchs

    /// <summary>
    /// Registering here means touch reports can arrive before PrepareCombat has created the teams.
    /// </summary>
    protected void Awake()
    {
        RegisterEvents();
        mTouchIdPowerMeterDrag = -1;
    }

    /// <summary>
    /// Clears all event subscribers, then stops the loop coroutine if Resume ever created it.
    /// </summary>
    protected void OnDestroy()
    {
        UnregisterEvents();
        CombatSceneReady = null;
        CombatReady = null;
        CombatEnded = null;

        // Nothing more to stop when the loop was never started.
        if (mCombatLoopCoroutine == null)
        {
            return;
        }

        StopCoroutine(mCombatLoopCoroutine);
        mCombatLoopCoroutine = null;
        base.OnDestroy();
    }

    private void RegisterEvents()
    {
        CDCore.Instance.Register(this as ICDReportListener);
        CDCore.Instance.Register(this as ICDCommandListener);
    }

    private void UnregisterEvents()
    {
        // Avoids reaching CDCore.Instance when the singleton no longer exists.
        if (CDCore.IsInstantiated)
        {
            CDCore.Instance.Unregister(this as ICDReportListener);
            CDCore.Instance.Unregister(this as ICDCommandListener);
        }
    }

    /// <summary>
    /// Commands are received but ignored; only reports are handled.
    /// </summary>
    public void OnCommand(CDDispatch aDispatch)
    {
    }

    /// <summary>
    /// Each touch case reads the InputTouchItem from the first dispatch parameter and keys all
    /// per-touch state by its m_TouchId.
    /// </summary>
    public void OnReport(CDDispatch aDispatch)
    {
        switch (aDispatch.m_DispatchID)
        {
            case CDDispatchId.TOUCH_START:
            {
                var item = (InputTouchItem) aDispatch.m_Params[0];

                // Seeds both selection maps with null for this touch so TOUCH_UPDATE and TOUCH_END
                // can index them directly.
                if (!mCurrentEnemySelections.ContainsKey(item.m_TouchId))
                {
                    mCurrentEnemySelections.Add(item.m_TouchId, null);   
                }

                if (!mCurrentPlayerSelections.ContainsKey(item.m_TouchId))
                {
                    mCurrentPlayerSelections.Add(item.m_TouchId, null);   
                }

                // A full power meter touched within PlayerActorSelectionRange takes priority over
                // selecting an actor; this touch id then owns the meter drag.
                if (mCombatPowerMeterOperator.IsFull && Vector3.Distance(item.LastGroundPoint, CombatView.Instance.CombatPowerMeter.transform.position) < PlayerActorSelectionRange)
                {
                    mCombatPowerMeterOperator.StartPowerMeterDrag();
                    mTouchIdPowerMeterDrag = item.m_TouchId;
                }
                else
                {
                    // Eligibility is not required here, so an actor that cannot take commands can
                    // still have its defense visual tapped.
                    CombatTeamMember aClosestMember = GetClosestValidMember(PlayerTeam, item.LastGroundPoint, PlayerActorSelectionRange, false);

                    if (aClosestMember != null)
                    {
                        PlayerCombatActor aPlayer = aClosestMember as PlayerCombatActor;

                        // A defense tap wins over starting a drag: if the nearest player's defense
                        // window is open and the defense has not already succeeded, the touch
                        // counts as a defense.
                        if (aPlayer != null && aPlayer.IsDefenseWindowOpened && !aPlayer.mDefenseController.IsDefenseSuccessful)
                        {
                            aPlayer.OnDefenseVisualTouched();
                        }
                        else if (aClosestMember.IsEligibleForCommand)
                        {
                                // Only an actor eligible for command starts a target drag; storing
                                // it under this touch id lets later updates draw that actor's drag
                                // line.
                                mCurrentPlayerSelections[item.m_TouchId] = (CombatTeamMember)aClosestMember; 
                                mCurrentPlayerSelections[item.m_TouchId].StartDragging();
                                CombatDragOperator.Instance.StartPlayerDrag(mCurrentPlayerSelections[item.m_TouchId]);
                        }
                    }
                }
                break;
            }
            case CDDispatchId.TOUCH_UPDATE:
            {
                var item = (InputTouchItem) aDispatch.m_Params[0];
                
                // Only the touch that grabbed the meter moves it. Hovering a player actor
                // highlights it and snaps the meter's drag point to that actor's position;
                // otherwise the point follows the finger.
                if ((mCombatPowerMeterOperator.IsPowerMeterDrag) && (mTouchIdPowerMeterDrag == item.m_TouchId))
                {
                    CombatTeamMember aCurrentPlayer = GetClosestValidMember(PlayerTeam, item.LastGroundPoint, PlayerActorSelectionRange, false);
                    Vector3 adjustedGroundPoint = item.LastGroundPoint;

                    if (aCurrentPlayer != null)
                    {
                        // The highlight changes only when the hovered actor changes, and the
                        // previous actor is unhighlighted first.
                        if (aCurrentPlayer != mCurrentPlayerSelections[item.m_TouchId])
                        {
                            if (mCurrentPlayerSelections[item.m_TouchId] != null)
                            {
                                mCurrentPlayerSelections[item.m_TouchId].ShowAsNotTargeted();
                            }

                            mCurrentPlayerSelections[item.m_TouchId] = (CombatTeamMember)aCurrentPlayer;
                            mCurrentPlayerSelections[item.m_TouchId].ShowAsTargeted();
                        }

                        adjustedGroundPoint = mCurrentPlayerSelections[item.m_TouchId].transform.position;
                    }
                    else if (mCurrentPlayerSelections[item.m_TouchId] != null)
                    {
                        // Moving away from every actor clears both the highlight and the stored
                        // hover.
                        mCurrentPlayerSelections[item.m_TouchId].ShowAsNotTargeted();
                        mCurrentPlayerSelections[item.m_TouchId] = null;
                    }
                    
                    mCombatPowerMeterOperator.UpdatePowerMeterDrag(adjustedGroundPoint);
                }
                else if (CombatDragOperator.Instance.IsCombatActorDrag > 0 && mCurrentPlayerSelections[item.m_TouchId] != null)
                {
                    // Passing true means only enemies eligible for command can become targets; the
                    // drag line snaps to the highlighted enemy, otherwise it follows the finger.
                    CombatTeamMember aCurrentTarget = GetClosestValidMember(EnemyTeam, item.LastGroundPoint, EnemyActorSelectionRange, true);
                    Vector3 adjustedGroundPoint = item.LastGroundPoint;
                    
                    if (aCurrentTarget != null)
                    {
                        // Same highlight swap as the power-meter branch, applied to the enemy
                        // selection map.
                        if (aCurrentTarget != mCurrentEnemySelections[item.m_TouchId])
                        {
                            if (mCurrentEnemySelections[item.m_TouchId] != null)
                            {
                                mCurrentEnemySelections[item.m_TouchId].ShowAsNotTargeted();
                            }

                            mCurrentEnemySelections[item.m_TouchId] = (CombatTeamMember)aCurrentTarget;
                            mCurrentEnemySelections[item.m_TouchId].ShowAsTargeted();
                        }
                    
                        adjustedGroundPoint = mCurrentEnemySelections[item.m_TouchId].transform.position;
                    }
                    else if (mCurrentEnemySelections[item.m_TouchId] != null)
                    {
                        mCurrentEnemySelections[item.m_TouchId].ShowAsNotTargeted();
                        mCurrentEnemySelections[item.m_TouchId] = null;
                    }

                    // Drag lines are indexed by the dragging player's Index, so several touches
                    // can each draw their own line.
                    CombatDragOperator.Instance.UpdateDragLine(adjustedGroundPoint, mCurrentPlayerSelections[item.m_TouchId].Index);
                }
                else
                {
                    // With no drag running, sliding a finger onto a player whose defense window is
                    // open still counts as a defense tap.
                    CombatTeamMember aClosestPlayer = GetClosestValidMember(PlayerTeam, item.LastGroundPoint, PlayerActorSelectionRange, false);
                    PlayerCombatActor aPlayer = aClosestPlayer as PlayerCombatActor;
                    
                    if (aPlayer != null && aPlayer.IsDefenseWindowOpened && !aPlayer.mDefenseController.IsDefenseSuccessful)
                    {
                        aPlayer.OnDefenseVisualTouched();
                    }
                }
                break;
            }
            case CDDispatchId.TOUCH_END:
            {
                var item = (InputTouchItem) aDispatch.m_Params[0];
                // Releasing the meter over a player actor tries to activate that actor's power
                // ability; releasing anywhere else ends the drag as unsuccessful.
                if ((mCombatPowerMeterOperator.IsPowerMeterDrag) && (mTouchIdPowerMeterDrag == item.m_TouchId))
                {
                    CombatTeamMember aCurrentPlayer = GetClosestValidMember(PlayerTeam, item.LastGroundPoint, PlayerActorSelectionRange, false);
                    
                    if (aCurrentPlayer != null)
                    {
                        CombatPowerAbilityController aPowerController = aCurrentPlayer.GetComponent<CombatPowerAbilityController>();

                        // The && short-circuits, so ActivatePowerAbility is only called when the
                        // actor has a CombatPowerAbilityController, and EndPowerMeterDrag gets
                        // true only if that call returns true.
                        mCombatPowerMeterOperator.EndPowerMeterDrag(aPowerController != null && aPowerController.ActivatePowerAbility());
                    }
                    else
                    {
                        mCombatPowerMeterOperator.EndPowerMeterDrag(false);
                    }

                    // Gives up ownership of the meter so another touch can grab it later.
                    mTouchIdPowerMeterDrag = -1;
                    mCurrentPlayerSelections[item.m_TouchId] = null;
                }
                else if (CombatDragOperator.Instance.IsCombatActorDrag > 0 && mCurrentPlayerSelections[item.m_TouchId] != null)
                {
                    // The target is looked up again at the release point instead of reusing the
                    // highlighted enemy, so a release beyond EnemyActorSelectionRange gives no
                    // command.
                    CombatTeamMember aCurrentTarget = GetClosestValidMember(EnemyTeam, item.LastGroundPoint, EnemyActorSelectionRange, true);
                    mCurrentPlayerSelections[item.m_TouchId].EndDragging();
                    // Dragging state and the drag line are cleared before any command is issued.
                    CombatDragOperator.Instance.ClearTargetLine(mCurrentPlayerSelections[item.m_TouchId].Index);

                    // ContainsKey guards the lookup here, unlike the update case.
                    if (mCurrentEnemySelections.ContainsKey(item.m_TouchId) && mCurrentEnemySelections[item.m_TouchId] != null)
                    {
                        mCurrentEnemySelections[item.m_TouchId].ShowAsNotTargeted();
                        mCurrentEnemySelections[item.m_TouchId] = null;
                    }

                    if (aCurrentTarget != null)
                    {
                        // The dragging player receives the enemy as its target command; a release
                        // away from any eligible enemy gives no command.
                        mCurrentPlayerSelections[item.m_TouchId].ReceiveTargetCommand(aCurrentTarget);
                    }
                }
                else
                {
                    // Same defense-tap check as in TOUCH_UPDATE, applied at the release point.
                    CombatTeamMember aClosestPlayer = GetClosestValidMember(PlayerTeam, item.LastGroundPoint, PlayerActorSelectionRange, false);
                    PlayerCombatActor aPlayer = aClosestPlayer as PlayerCombatActor;
                    
                    if (aPlayer != null && aPlayer.IsDefenseWindowOpened && !aPlayer.mDefenseController.IsDefenseSuccessful)
                    {
                        aPlayer.OnDefenseVisualTouched();
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Linear scan for the member nearest aPostition, optionally skipping members not eligible for
    /// command; returns it only when strictly closer than aDistance, else null. Example: members at
    /// 1.5 and 3.0 units with aDistance 2 return the first; with aDistance 1.5 the result is null
    /// because the test is strict.
    /// </summary>
    private CombatTeamMember GetClosestValidMember(CombatTeam aCombatTeam, Vector3 aPostition, float aDistance, bool aMustBeEligibleForCommand = true)
    {
        // The -1 is never compared; the first candidate is taken through the aClosestMember ==
        // null branch.
        float aClosestDistance = -1f;
        CombatTeamMember aClosestMember = null;

        foreach (CombatTeamMember aMember in aCombatTeam.MemberList)
        {
            if (aMustBeEligibleForCommand && aMember.IsEligibleForCommand == false)
            {
                continue;
            }
            float aMemberDistance = Vector3.Distance(aMember.transform.position, aPostition);
            if (aClosestMember == null || aMemberDistance < aClosestDistance)
            {
                aClosestDistance = aMemberDistance;
                aClosestMember = aMember;
            }
        }

        // Checking the range only after the scan returns null when the nearest member is too far,
        // rather than picking a farther member that is also out of range.
        if (aClosestMember != null && aClosestDistance < aDistance)
        {
            return aClosestMember;
        }

        return null;
    }

    /// <summary>
    /// Must be called before PrepareCombat, which reads CombatParameters to decide how to build the
    /// teams.
    /// </summary>
    public void SetParameters(CombatParameters aCombatParameters)
    {
        CombatParameters = aCombatParameters;
    }

    /// <summary>
    /// Order matters: the view must exist before actors are attached to it, and the team components
    /// before members register with them. Member setup and crowd preloading continue in coroutines,
    /// so this returns before either finishes.
    /// </summary>
    public void PrepareCombat()
    {
        CreateCombatView();
        CreateCombatTeams();
        CreateTeamMembers();
        CreateCrowd();
    }

    private void CreateCombatView()
    {
        GameObject aCombatViewObject = GameObjectExtensions.Instantiate(ResourceModule.Instance.Combat.CombatViewRData.target as GameObject);
        aCombatViewObject.transform.SetParent(transform);
        View = aCombatViewObject.GetComponent<CombatView>();
    }

    private void CreateCombatTeams()
    {
        // Passing false to SetParent keeps the new object's local values, so each team object sits
        // at this object's origin.
        GameObject aPlayerTeamObject = new GameObject(PlayerTeamName);
        aPlayerTeamObject.transform.SetParent(transform, false);
        PlayerTeam = aPlayerTeamObject.AddComponent<CombatTeam>();
        // Only the player team is flagged; the enemy team keeps the component's default value.
        PlayerTeam.IsPlayerTeam = true;

        GameObject anEnemyTeamObject = new GameObject(EnemyTeamName);
        anEnemyTeamObject.transform.SetParent(transform, false);
        EnemyTeam = anEnemyTeamObject.AddComponent<CombatTeam>();
    }

    private void CreateCrowd()
    {
        StartCoroutine(CreateCrowdCoroutine());
    }

    /// <summary>
    /// Waits one frame, then waits for CombatCrowdOperator.Preload to finish before raising
    /// CombatSceneReady.
    /// </summary>
    private IEnumerator CreateCrowdCoroutine()
    {
        yield return null;

        yield return StartCoroutine(CombatCrowdOperator.Instance.Preload());

        CombatSceneReady.Raise();
    }

    private void CreateTeamMembers()
    {
        // Scripted combat data, when present, is used instead of the player's chosen rosters.
        if (CombatParameters.ScriptedCombatData != null)
        {
            CreateMembersFromScript(CombatParameters.ScriptedCombatData.CombatData);
        }
        else
        {
            CreateMembersFromUserData(CombatParameters);
        }
    }

    private void CreateMembersFromScript(CombatData aScriptedData)
    {
        StartCoroutine(SetupTeamsMembers(aScriptedData));
    }

    /// <summary>
    /// Converts the chosen superfans and enemies into the same CombatData shape scripted combats
    /// use, so both paths share SetupTeamsMembers; list position becomes actor index.
    /// </summary>
    private void CreateMembersFromUserData(CombatParameters aCombatParameters)
    {
        var aScriptedData = new CombatData();

        int aSuperfanCount = aCombatParameters.PlayerTeamMemberList.Count;
        for (int i = 0; i < aSuperfanCount; ++i)
        {
            Superfan aSuperfan = aCombatParameters.PlayerTeamMemberList[i];
            var aData = new PlayerCombatActorData();
            aData.FromSuperfan(aSuperfan);
            aScriptedData.PlayerActorList.Add(aData);
        }

        var aEnemyCount = aCombatParameters.EnemyTeamMemberList.Count;
        for (int i = 0; i < aEnemyCount; ++i)
        {
            EnemyController aEnemyController = aCombatParameters.EnemyTeamMemberList[i];
            var aEnemyData = new EnemyCombatActorData();
            aEnemyData.FromEnemy(aEnemyController);
            aScriptedData.EnemyActorList.Add(aEnemyData);
        }

        StartCoroutine(SetupTeamsMembers(aScriptedData));
    }

    /// <summary>
    /// Creates the actor objects at once, waits one frame, then applies data by index: entry i of
    /// each data list goes to MemberList[i], so the data lists and the member lists must have
    /// matching order and length.
    /// </summary>
    private IEnumerator SetupTeamsMembers(CombatData aScriptedData)
    {
        CreatePlayerActors(aScriptedData.PlayerActorList.Count);
        CreateEnemyActors(aScriptedData.EnemyActorList.Count);

        yield return null;

        int aLength = PlayerTeam.MemberList.Count;
        for (int i = 0; i < aLength; ++i)
        {
            PlayerTeam.MemberList[i].FromData(i, aScriptedData.PlayerActorList[i]);
        }

        aLength = EnemyTeam.MemberList.Count;
        // Moving the Odran-type enemy only applies with two or more enemies.
        if (1 < aLength)
        {
            // Mercy Rule: Making sure Odran will feel the wrath of the last player no matter where he is!
            for (int i = 0; i < aLength; ++i)
            {
                EnemyCombatActorData aDataToPatchIfExist = aScriptedData.EnemyActorList[i];
                if (aDataToPatchIfExist.EnemyId == EEnemy.Odran || aDataToPatchIfExist.EnemyId == EEnemy.OdranPrime || aDataToPatchIfExist.EnemyId == EEnemy.OdranBoothsEater)
                {
                    // Target slot is 0 with exactly two enemies and 1 with three or more. Example:
                    // five enemies with an Odran id at index 3 swaps entries 1 and 3; two enemies
                    // with one at index 1 swap entries 0 and 1.
                    int aNewIndex = (2 == aLength) ? 0 : 1;
                    if (aNewIndex == i)
                    {
                        // Already in its slot; every path leaves the loop, so only the first
                        // Odran-type entry is ever considered.
                        break;
                    }

                    EnemyCombatActorData aDataToSwitch = aScriptedData.EnemyActorList[aNewIndex];
                    aScriptedData.EnemyActorList[aNewIndex] = aDataToPatchIfExist;
                    aScriptedData.EnemyActorList[i] = aDataToSwitch;
                    break;
                }
            }
        }

        // Applies the possibly swapped enemy list, so actor placement follows the swap while each
        // member keeps its own index.
        for (int i = 0; i < aLength; ++i)
        {
            EnemyTeam.MemberList[i].FromData(i, aScriptedData.EnemyActorList[i]);
        }
    }

    /// <summary>
    /// Each instance is placed by View.AttachCombatActor from its index and the team size, given
    /// this object as Handler, and registered on the player team in creation order.
    /// </summary>
    private void CreatePlayerActors(int aCount)
    {
        var rData = ResourceModule.Instance.Combat.PlayerTeamMemberRData;

        for (int i = 0; i < aCount; ++i)
        {
            GameObject aMemberObject = GameObjectExtensions.Instantiate(rData.target as GameObject);
            View.AttachCombatActor(i, aCount, aMemberObject.transform, true);

            var aMember = aMemberObject.GetComponent<CombatTeamMember>();
            aMember.Handler = this;
            PlayerTeam.RegisterMember(aMember);
        }
    }

    /// <summary>
    /// Same as CreatePlayerActors with the enemy prefab, false as the player flag, and registration
    /// on the enemy team.
    /// </summary>
    private void CreateEnemyActors(int aCount)
    {
        var rData = ResourceModule.Instance.Combat.EnemyTeamMemberRData;

        for (int i = 0; i < aCount; ++i)
        {
            GameObject aMemberObject = GameObjectExtensions.Instantiate(rData.target as GameObject);
            View.AttachCombatActor(i, aCount, aMemberObject.transform, false);

            var aMember = aMemberObject.GetComponent<CombatTeamMember>();
            aMember.Handler = this;
            EnemyTeam.RegisterMember(aMember);
        }
    }

    /// <summary>
    /// Reads both team member lists, so the teams need to be filled before this is called.
    /// </summary>
    public void LaunchCombat()
    {
        StartCoroutine(SpawnTeamMembersCoroutine());
    }

    private IEnumerator SpawnTeamMembersCoroutine()
    {
        var aActorList = new List<CombatTeamMember>();
        // Players are added before enemies, so indexes below the player count are players.
        aActorList.AddRange(PlayerTeam.MemberList);
        aActorList.AddRange(EnemyTeam.MemberList);

        // WARNING: I believe that the players are always first in the array, so
        //          we will do small per player pauses.
        int aPauseIndex = PlayerTeam.MemberList.Count - 1;
        int aLength = aActorList.Count;
        for (int i = 0; i < aLength; ++i)
        {
            aActorList[i].Spawn();
            // The only pause falls after the last player spawns; e.g. three players and two
            // enemies pause after index 2. With no players aPauseIndex is -1 and nothing pauses.
            if (i == aPauseIndex)
            {
                yield return new WaitForSeconds(IntervalBetweenSpawns);
            }
        }

        yield return new WaitForSeconds(WaitAfterSpawns);

        // Orb updates and the loop start before CombatReady is raised, so its listeners see a
        // running combat.
        CombatOrbOperator.Instance.StartUpdateProcess();
        Resume();

        CombatReady.Raise();
    }

    /// <summary>
    /// A later Resume restarts the same enumerator, continuing with the actor list it captured when
    /// it first ran.
    /// </summary>
    public void Resume()
    {
        if (mCombatLoopCoroutine == null)
        {
            mCombatLoopCoroutine = UpdateCombatLoopCoroutine();
        }

        CombatOrbOperator.Instance.EnableAutomaticSpawning();
        StartCoroutine(mCombatLoopCoroutine);
    }

    /// <summary>
    /// Stops the loop at its current yield and halts automatic orb spawning; mCombatLoopCoroutine
    /// is kept so Resume can continue it.
    /// </summary>
    public void Pause()
    {
        CombatOrbOperator.Instance.DisableAutomaticSpawning();
        StopCoroutine(mCombatLoopCoroutine);
    }

    /// <summary>
    /// The actor list is captured once, when the coroutine first runs, so members added to the
    /// teams afterwards are not updated. Time steps come from CombatTimeOperator.DeltaTime.
    /// </summary>
    private IEnumerator UpdateCombatLoopCoroutine()
    {
        var aActorList = new List<CombatTeamMember>();
        aActorList.AddRange(PlayerTeam.MemberList);
        aActorList.AddRange(EnemyTeam.MemberList);

        CombatTimeOperator timeOperator = CombatTimeOperator.Instance;
        int aActorsCount = aActorList.Count;

        while (true)
        {
            for (int i = 0; i < aActorsCount; ++i)
            {
                CombatTeamMember aActor = aActorList[i];

                // Knocked-out actors neither age nor refresh effects, and are never queued from
                // here.
                if (aActor.IsKnockedOut)
                {
                    continue;
                }

                aActor.AdvanceIdleTime(timeOperator.DeltaTime);
                aActor.RefreshEffects(timeOperator.DeltaTime);

                if (aActor.IsReadyToPerformActions)
                {
                    // AddUnique leaves an actor that is already waiting in its place in the queue.
                    mReadyToPerformQueue.AddUnique(aActor);
                }
            }

            // After each full pass, at most one new performer is started per frame.
            CheckForNextCombatActions();

            yield return null;
        }
    }

    /// <summary>
    /// Dequeues the oldest ready actor only when nobody is performing. Actors knocked out while
    /// waiting are skipped; if every remaining entry is knocked out, mCurrentPerformer ends null
    /// and LaunchPerformerActions returns at once.
    /// </summary>
    private void CheckForNextCombatActions()
    {
        if (mCurrentPerformer != null)
        {
            return;
        }

        if (mReadyToPerformQueue.Count == 0)
        {
            return;
        }

        mCurrentPerformer = mReadyToPerformQueue[0];
        mReadyToPerformQueue.RemoveAt(0);

        // WARNING: SEE 'OnCombatTeamMemberDeath' And 'EndCombat' FUNCTIONS!
        while (mCurrentPerformer.IsKnockedOut)
        {
            if (mReadyToPerformQueue.Count == 0)
            {
                mCurrentPerformer = null;
                break;
            }

            mCurrentPerformer = mReadyToPerformQueue[0];
            mReadyToPerformQueue.RemoveAt(0);
        }

        LaunchPerformerActions();
    }

    /// <summary>
    /// Readiness is checked again because it can change between queuing and launch; an actor no
    /// longer ready is dropped without EndActionPhase.
    /// </summary>
    private void LaunchPerformerActions()
    {
        if (mCurrentPerformer == null)
        {
            return;
        }

        if (!mCurrentPerformer.IsReadyToPerformActions)
        {
            mCurrentPerformer = null;
            return;
        }

        // Called before ActionList is copied, so the copy holds the list as it stands after
        // preparation.
        mCurrentPerformer.PrepareToLaunchActions();

        mPerformerActionList = new List<AbstractCombatActionData>(mCurrentPerformer.ActionList);
        mPerformerActionIndex = 0;

        ExecuteNextPerformerAction();
    }

    /// <summary>
    /// Maps the runtime type of the current action data to a matching action object and runs it
    /// with OnActionResolved as its callback, which continues the chain. The checks run in order,
    /// so a type deriving from one tested earlier would match the earlier branch.
    /// </summary>
    private void ExecuteNextPerformerAction()
    {
        if (mPerformerActionIndex >= mPerformerActionList.Count)
        {
            OnPerformerActionsCompleted();
            return;
        }

        AbstractCombatActionData aActionData = mPerformerActionList[mPerformerActionIndex];

        // Voice-over plays before every execution, including a retry at the same index after an
        // alternate is found.
        PlayActionVoiceOver(aActionData);

        if (aActionData is MeleeAttackActionData)
        {
            var aAction = new MeleeAttackAction { CombatActionData = aActionData as MeleeAttackActionData };
            aAction.Execute(OnActionResolved);
        }
        else if (aActionData is RangedAttackActionData)
        {
            var aAction = new RangedAttackAction { CombatActionData = aActionData as RangedAttackActionData };
            aAction.Execute(OnActionResolved);
        }
        else if (aActionData is MindChokeData)
        {
            var aAction = new MindChokeAction { CombatActionData = aActionData as MindChokeData };
            aAction.Execute(OnActionResolved);
        }
        else if (aActionData is LeadStormData)
        {
            // This broadcast is sent for each power ability type, but not for the basic melee and
            // ranged attacks or the two enemy-specific attacks.
            Messenger.Broadcast("PlayerSuperfanAbilitUsed");
            var aAction = new LeadStormAction { CombatActionData = aActionData as LeadStormData };
            aAction.Execute(OnActionResolved);
        }
        else if (aActionData is ProtexusMaximusData)
        {
            Messenger.Broadcast("PlayerSuperfanAbilitUsed");
            var aAction = new ProtexusMaximusAction { CombatActionData = aActionData as ProtexusMaximusData };
            aAction.Execute(OnActionResolved);
        }
        else if (aActionData is BerserkerFuryData)
        {
            Messenger.Broadcast("PlayerSuperfanAbilitUsed");
            var aAction = new BerserkerFuryAction { CombatActionData = aActionData as BerserkerFuryData };
            aAction.Execute(OnActionResolved);
        }
        else if (aActionData is VenomCleaveData)
        {
            Messenger.Broadcast("PlayerSuperfanAbilitUsed");
            var aAction = new VenomCleaveAction { CombatActionData = aActionData as VenomCleaveData };
            aAction.Execute(OnActionResolved);
        }
        else if (aActionData is HammerThrowData)
        {
            Messenger.Broadcast("PlayerSuperfanAbilitUsed");
            var aAction = new HammerThrowAction { CombatActionData = aActionData as HammerThrowData };
            aAction.Execute(OnActionResolved);
        }
        else if (aActionData is ThornsData)
        {
            Messenger.Broadcast("PlayerSuperfanAbilitUsed");
            var aAction = new ThornsAction { CombatActionData = aActionData as ThornsData };
            aAction.Execute(OnActionResolved);
        }
        else if (aActionData is ThunderSoloData)
        {
            Messenger.Broadcast("PlayerSuperfanAbilitUsed");
            var aAction = new ThunderSoloAction { CombatActionData = aActionData as ThunderSoloData };
            aAction.Execute(OnActionResolved);
        }
        else if (aActionData is BeamBlastData)
        {
            Messenger.Broadcast("PlayerSuperfanAbilitUsed");
            var aAction = new BeamBlastAction { CombatActionData = aActionData as BeamBlastData };
            aAction.Execute(OnActionResolved);
        }
        else if (aActionData is ArisenData)
        {
            Messenger.Broadcast("PlayerSuperfanAbilitUsed");
            var aAction = new ArisenAction { CombatActionData = aActionData as ArisenData };
            aAction.Execute(OnActionResolved);
        }
        else if (aActionData is BombBlitzData)
        {
            Messenger.Broadcast("PlayerSuperfanAbilitUsed");
            var aAction = new BombBlitzAction { CombatActionData = aActionData as BombBlitzData };
            aAction.Execute(OnActionResolved);
        }
        else if (aActionData is TouchOfDeathData)
        {
            Messenger.Broadcast("PlayerSuperfanAbilitUsed");
            var aAction = new TouchOfDeathAction { CombatActionData = aActionData as TouchOfDeathData };
            aAction.Execute(OnActionResolved);
        }
        else if (aActionData is TeripianWaveAttackData)
        {
            var aAction = new TeripianWaveAttackAction { CombatActionData = aActionData as TeripianWaveAttackData };
            aAction.Execute(OnActionResolved);
        }
        else if (aActionData is OdranBeamAttackData)
        {
            var aAction = new OdranBeamAttackAction { CombatActionData = aActionData as OdranBeamAttackData };
            aAction.Execute(OnActionResolved);
        }
        else
        {
            // Should not occur.
            OnPerformerActionsCompleted();
        }
    }

    /// <summary>
    /// CouldNotBePerformed keeps the index unchanged: if the performer finds an alternate,
    /// ExecuteNextPerformerAction runs again at that same index; any other result moves on to the
    /// next action.
    /// </summary>
    private void OnActionResolved(AbstractCombatAction aCombatAction)
    {
        if (aCombatAction.Result == ECombatActionResult.CouldNotBePerformed)
        {
            if (mCurrentPerformer.FindAlternateActionAtIndex(mPerformerActionIndex))
            {
                ExecuteNextPerformerAction();
            }
            else
            {
                // With no alternate, the actor is told which index failed and the performer slot
                // is freed for the next queued actor.
                mCurrentPerformer.OnNoActionAvailableAtIndex(mPerformerActionIndex);
                mCurrentPerformer = null;
            }
        }
        else
        {
            SearchForNextPerformerAction();
        }
    }

    /// <summary>
    /// Example: for a list of two actions, after index 1 resolves the index becomes 2 and the turn
    /// completes.
    /// </summary>
    private void SearchForNextPerformerAction()
    {
        mPerformerActionIndex++;

        if (mPerformerActionIndex >= mPerformerActionList.Count)
        {
            OnPerformerActionsCompleted();
        }
        else
        {
            ExecuteNextPerformerAction();
        }
    }

    /// <summary>
    /// Every finished turn checks for the end of combat, on top of the check run on each death.
    /// </summary>
    private void OnPerformerActionsCompleted()
    {
        mCurrentPerformer.EndActionPhase();
        mCurrentPerformer = null;

        CheckForCombatEnd();
    }

    /// <summary>
    /// Both teams knocked out at once also ends the combat; GetOutcomeFromCurrentState reports that
    /// case as a Draw.
    /// </summary>
    private void CheckForCombatEnd()
    {
        if (PlayerTeam.IsKnockedOut || EnemyTeam.IsKnockedOut)
        {
            EndCombat();
        }
    }

    /// <summary>
    /// Reached from both turn completion and deaths; mIsCombatEnded makes any later call a no-op.
    /// CombatEnded is raised before the loop pauses, and CombatModule.EndCombat runs after
    /// WaitAfterCombatEnded seconds, matching the music fade.
    /// </summary>
    private void EndCombat()
    {
        if (mIsCombatEnded)
        {
            return;
        }

        mIsCombatEnded = true;

        CombatEnded.Raise();

        Pause();
        PlayCombatOutcomeJingle(PlayerTeam.IsKnockedOut, EnemyTeam.IsKnockedOut);
        ConManAudioManager.Instance.StopMusic(WaitAfterCombatEnded);
        ApplicationManager.Instance.DelayCall(CombatModule.Instance.EndCombat, WaitAfterCombatEnded);
    }

    /// <summary>
    /// Can be called at any time; with neither team knocked out it reports None. Player members are
    /// cast to PlayerCombatActor and enemies to EnemyCombatActor, so any other member type throws.
    /// The int cast truncates health, e.g. 12.9 becomes 12.
    /// </summary>
    public CombatOutcome GetOutcomeFromCurrentState()
    {
        ECombatOutcomeType aOutcomeType = ECombatOutcomeType.None;

        if (PlayerTeam.IsKnockedOut)
        {
            aOutcomeType = EnemyTeam.IsKnockedOut ? ECombatOutcomeType.Draw : ECombatOutcomeType.Defeat;
        }
        else if (EnemyTeam.IsKnockedOut)
        {
            aOutcomeType = ECombatOutcomeType.Victory;
        }

        var aCombatOutcome = new CombatOutcome(aOutcomeType);

        int aCount = PlayerTeam.MemberList.Count;
        for (int i = 0; i < aCount; ++i)
        {
            CombatTeamMember aSuperfan = PlayerTeam.MemberList[i];
            var aSuperfanOutcome = new CombatSuperfanOutcome
            {
                SuperfanId = ((PlayerCombatActor) aSuperfan).SuperfanId,
                Health = (int) aSuperfan.CurrentHealth,
                PowerUsage = ((PlayerCombatActor) aSuperfan).PowerUsage
            };
            aCombatOutcome.AddSuperfanOutcome(aSuperfanOutcome);
        }

        aCount = EnemyTeam.MemberList.Count;
        for (int i = 0; i < aCount; ++i)
        {
            CombatTeamMember aEnemy = EnemyTeam.MemberList[i];
            var aEnemyOutcome = new CombatEnemyOutcome
            {
                EnemyId = ((EnemyCombatActor) aEnemy).EnemyId,
                Health = (int) aEnemy.CurrentHealth
            };
            aCombatOutcome.AddEnemyOutcome(aEnemyOutcome);
        }

        return aCombatOutcome;
    }

    /// <summary>
    /// Handler callback for a member's death: enemy deaths spawn kill orbs before the end check
    /// runs.
    /// </summary>
    public void OnCombatTeamMemberDeath(CombatTeamMember aCombatTeamMember)
    {
        if (aCombatTeamMember.Affiliation == ECombatAffiliation.Enemy)
        {
            CombatOrbOperator.Instance.SpawnKillOrbs();
        }

        CheckForCombatEnd();
    }

    /// <summary>
    /// The enemy check comes first, so a double knockout plays the win sound and the positive crowd
    /// reaction.
    /// </summary>
    private static void PlayCombatOutcomeJingle(bool aPlayerTeamIsKnockedOut, bool aEnemyTeamIsKnockedOut)
    {
        if (aEnemyTeamIsKnockedOut)
        {
            CombatCrowdOperator.Instance.ReactToPositiveAction();
            ConManAudioManager.Instance.PlaySound(EMusic.battle_win);
        }
        else if (aPlayerTeamIsKnockedOut)
        {
            CombatCrowdOperator.Instance.ReactToNegativeAction();
            ConManAudioManager.Instance.PlaySound(EMusic.battle_lost);
        }
    }

    /// <summary>
    /// Superfan normal attacks play a shared line followed by that superfan's own attack line;
    /// PowerAbilityData plays only the power-ability line. Enemy performers get a line chosen from
    /// their id and the action type.
    /// </summary>
    private static void PlayActionVoiceOver(AbstractCombatActionData aActionData)
    {
        var aSuperfan = aActionData.Performer as PlayerCombatActor;

        if (aSuperfan != null)
        {
            if (!(aActionData is PowerAbilityData))
            {
                ConManAudioManager.Instance.PlayVoiceOver("wray_combat_superfan_perform_attack");
                ConManAudioManager.Instance.PlayVoiceOver(GetSuperFanAttackVoiceOver(aSuperfan.SuperfanId));
            }
            else
            {
                ConManAudioManager.Instance.PlayVoiceOver(GetSuperFanPowerAbilityVoiceOver(aSuperfan.SuperfanId), 1.0f, 1.0f);
            }
            return;
        }

        var aEnemy = aActionData.Performer as EnemyCombatActor;
        if (aEnemy != null)
        {
            ConManAudioManager.Instance.PlayVoiceOver(GetEnemyAttackVoiceOver(aEnemy.EnemyId, aActionData));
        }
    }

    /// <summary>
    /// Ids with no case fall through and return an empty string, which is passed to PlayVoiceOver
    /// unchanged.
    /// </summary>
    private static string GetSuperFanAttackVoiceOver(ESuperfan aSuperfanId)
    {
        string aVoiceOver = string.Empty;
        switch (aSuperfanId)
        {
            case ESuperfan.AssistantPrincipalLewis:
                aVoiceOver = "assistant_principal_lewis_attack";
                break;
            case ESuperfan.BrandyGentile:
                aVoiceOver = "brandy_attack";
                break;
            case ESuperfan.FlamingAHoal:
                aVoiceOver = "flamming_a_hoal_attack";
                break;
            case ESuperfan.GlennSmeary:
                aVoiceOver = "glenn_smeary_attack";
                break;
            case ESuperfan.JessicaTheGreat:
                aVoiceOver = "jessica_attack";
                break;
            case ESuperfan.LordOfTheSeth:
                aVoiceOver = "lord_of_seth_attack";
                break;
            case ESuperfan.Prelene:
                aVoiceOver = "prelene_attack";
                break;
            case ESuperfan.RichardTrimmings:
                aVoiceOver = "richard_trimmings_attack";
                break;
            case ESuperfan.RustyPants:
                aVoiceOver = "rusty_pants_attack";
                break;
            case ESuperfan.SakuraAi:
                aVoiceOver = "sakura_attack";
                break;
            case ESuperfan.ScaryBarry:
                aVoiceOver = "barrie_attack";
                break;
            case ESuperfan.TarraTina:
                aVoiceOver = "tarra_tino_attack";
                break;
        }
        return aVoiceOver;
    }

    /// <summary>
    /// Same mapping as the attack lines, with power-ability clip names; unlisted ids also return an
    /// empty string.
    /// </summary>
    private static string GetSuperFanPowerAbilityVoiceOver(ESuperfan aSuperfanId)
    {
        string aVoiceOver = string.Empty;
        switch (aSuperfanId)
        {
            case ESuperfan.AssistantPrincipalLewis:
                aVoiceOver = "assistant_principal_lewis_power_ability";
                break;
            case ESuperfan.BrandyGentile:
                aVoiceOver = "brandy_power_ability";
                break;
            case ESuperfan.FlamingAHoal:
                aVoiceOver = "flamming_a_hoal_power_ability";
                break;
            case ESuperfan.GlennSmeary:
                aVoiceOver = "glenn_smeary_power_ability";
                break;
            case ESuperfan.JessicaTheGreat:
                aVoiceOver = "jessica_power_ability";
                break;
            case ESuperfan.LordOfTheSeth:
                aVoiceOver = "lord_of_seth_power_ability";
                break;
            case ESuperfan.Prelene:
                aVoiceOver = "prelene_power_ability";
                break;
            case ESuperfan.RichardTrimmings:
                aVoiceOver = "richard_trimmings_power_ability";
                break;
            case ESuperfan.RustyPants:
                aVoiceOver = "rusty_pants_power_ability";
                break;
            case ESuperfan.SakuraAi:
                aVoiceOver = "sakura_power_ability";
                break;
            case ESuperfan.ScaryBarry:
                aVoiceOver = "barrie_power_ability";
                break;
            case ESuperfan.TarraTina:
                aVoiceOver = "tarra_tino_power_ability";
                break;
        }
        return aVoiceOver;
    }

    /// <summary>
    /// Variants share their family's line. The three Odran ids have a line only for
    /// OdranBeamAttackData; their other actions return an empty string.
    /// </summary>
    private static string GetEnemyAttackVoiceOver(EEnemy aEnemyId, AbstractCombatActionData aActionData)
    {
        string aVoiceOver = string.Empty;
        switch (aEnemyId)
        {
            case EEnemy.Capuli:
            case EEnemy.CapuliMarksman:
            case EEnemy.CapuliAssassin:
                aVoiceOver = "capuli_attack";
                break;
            case EEnemy.Corpolian:
            case EEnemy.CorpolianVanguard:
            case EEnemy.CorpolianElite:
                aVoiceOver = "corpolian_attack";
                break;
            case EEnemy.Odran:
            case EEnemy.OdranPrime:
            case EEnemy.OdranBoothsEater:
                if (aActionData is OdranBeamAttackData)
                {
                    aVoiceOver = "odran_laser_beam_attack";
                }
                break;
            case EEnemy.Teripian:
            case EEnemy.TeripianSpaceWarlock:
            case EEnemy.TeripianSpaceMage:
                aVoiceOver = "terapian_attack";
                break;
        }
        return aVoiceOver;
    }
}
