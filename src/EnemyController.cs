using System;
using System.Collections;
using System.Collections.Generic;
using allalor.conman.ai;
using allalor.conman.input;
using BelmeZa;
using com.garrarel.conman.enemy.type;
using UnityEngine;

/// <summary>
/// An alien walking the convention: its stats come from its enemy template (chosen by
/// ReferenceIdentifier), its state machine makes its group rampage the booths, and a tap on it
/// (while not already in a fight) raises Tapped so superfans can be sent against its group.
/// </summary>
[RequireComponent(typeof(EnemyGroupMember))]
[RequireComponent(typeof(BoothAttraction))]
public class EnemyController : AIController
{
    public ClickDetector ClickDetector;

    /// <summary>
    /// Hidden while the alien idles out of sight.
    /// </summary>
    public GameObject ToggleableVisual;

    public string ReferenceString;

    public int Health;
    public int MaximumHealth;
    public float Speed;
    public int Strength;
    public int DamageToBooths;

    /// <summary>
    /// Set while its group fights the superfans; taps are ignored then.
    /// </summary>
    public bool IsEngagedInCombat;

    /// <summary>
    /// Raised with the alien's group when the alien is tapped.
    /// </summary>
    public event Action<EnemyGroup> Tapped;

    private EEnemy mReferenceIdentifier;
    private EnemyGroupMember mGroupMember;
    private BoothAttraction mBoothAttraction;

    /// <summary>
    /// Setting it loads the template and resets the stats to the template's, at full health.
    /// </summary>
    public EEnemy ReferenceIdentifier
    {
        get { return mReferenceIdentifier; }
        set
        {
            mReferenceIdentifier = value;
            Template = MonoSingleton<ResourceModule>.Instance.Enemy.GetEnemyTemplate(value);
            ApplyTemplate();
        }
    }

    public Enemy Template { get; private set; }

    public float NormalizedHealth
    {
        get { return MaximumHealth > 0 ? (float) Health / MaximumHealth : 0.0f; }
    }

    public EnemyGroupMember GroupMember
    {
        get { return mGroupMember != null ? mGroupMember : (mGroupMember = GetComponent<EnemyGroupMember>()); }
    }

    public EnemyGroup Group
    {
        get { return GroupMember != null ? GroupMember.EnemyGroup : null; }
    }

    public BoothAttraction BoothAttraction
    {
        get { return mBoothAttraction != null ? mBoothAttraction : (mBoothAttraction = GetComponent<BoothAttraction>()); }
    }

    private void Start()
    {
        if (ClickDetector != null)
        {
            ClickDetector.OnTouchUpDetection += OnTouchUp;
        }

        StartCoroutine(StartBehaviourCoroutine());
    }

    /// <summary>
    /// Once its clip is loaded, the alien looks for a booth with its group, walks to it and attacks
    /// it until it is destroyed, then looks for the next; when its group is defeated it idles.
    /// </summary>
    private IEnumerator StartBehaviourCoroutine()
    {
        RData libraryRData = MonoSingleton<ResourceModule>.Instance.Enemy.GetMovieClipResource(Template);
        yield return libraryRData.Load();
        AnimationSystem.Initialize(libraryRData, 0, libraryRData.name);

        var graph = new StateMachineGraph(this);
        var acquireTarget = new EnemyAcquireTargetState();
        var move = new EnemyMoveState();
        var attack = new EnemyAttackBoothState();
        var idle = new EnemyIdleState();
        graph.AddState(acquireTarget, true);
        graph.AddState(move);
        graph.AddState(attack);
        graph.AddState(idle);

        new StateTransition(acquireTarget, move).AddDependency(new EnemyTargetBoothFoundDependency());
        // The move state lands within 5 units of the booth. A booth destroyed on the way is
        // cleared by the leader's attack state.
        new StateTransition(move, attack).AddDependency(new ST_OR_Dependency(new List<StateTransitionDependency>
        {
            new EnemyNextToTargetBoothDependency { MinimumDistance = 6f },
            new EnemyTargetBoothIsDestroyedDependency()
        }));
        new StateTransition(attack, acquireTarget).AddDependency(new ST_NOT_Dependency(new EnemyTargetBoothFoundDependency()));
        foreach (State state in new State[] { acquireTarget, move, attack })
        {
            new StateTransition(state, idle).AddDependency(new EnemyIsDefeatedDependency());
        }

        StateMachine.SetGraph(graph);
        StateMachine.StartBehaviour();
    }

    private void OnDestroy()
    {
        if (ClickDetector != null)
        {
            ClickDetector.OnTouchUpDetection -= OnTouchUp;
        }

        Tapped = null;
    }

    public void OnTouchUp(TouchInfo aTouchInfo)
    {
        if (IsEngagedInCombat)
        {
            return;
        }

        if (Tapped != null)
        {
            Tapped(Group);
        }
    }

    /// <summary>
    /// The template's stats are formulas (plain numbers most of the time).
    /// </summary>
    private void ApplyTemplate()
    {
        if (Template == null)
        {
            return;
        }

        MaximumHealth = NCalcUtil.Evaluate(Template.maximumHealth);
        Health = MaximumHealth;
        Strength = NCalcUtil.Evaluate(Template.strength);
        Speed = NCalcUtil.EvaluateFloat(Template.speed);
        DamageToBooths = Template.damageToBooths;
    }
}
