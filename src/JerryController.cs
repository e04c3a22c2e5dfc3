using com.garrarel.conman.convention.jerry.configuration;
using allalor.conman.ai;
using com.garrarel.conman.character.type;
using BelmeZa;
using UnityEngine;

/// <summary>
/// Jerry, the event NPC of the hat party: wanders the convention floor and can be tapped (through
/// its EventNPC) like Karen. Spawned by CrowdComponent.SpawnJerry; its texts come from the
/// JerryConfiguration template.
/// </summary>
[RequireComponent(typeof(ConventionMover))]
[RequireComponent(typeof(AnimationSystem))]
public class JerryController : AIController
{
    private EventNPC mEventNpc;

    public void Awake()
    {
        // This Awake hides AIController's, so the component lookups are done here too.
        if (!AnimationSystem) AnimationSystem = GetComponent<AnimationSystem>();
        if (!ConventionMover) ConventionMover = GetComponent<ConventionMover>();
        if (!StateMachine) StateMachine = GetComponent<StateMachine>();
        mEventNpc = GetComponent<EventNPC>();
        if (mEventNpc == null)
        {
            mEventNpc = gameObject.AddComponent<EventNPC>();
        }
    }

    public void Start()
    {
        ConventionMover.SetAvoidancePriority(ENavMeshPriority.EventNpc);
        ConfigureCharacter();

        StateMachineGraph stateMachineGraph = new StateMachineGraph(this);
        stateMachineGraph.AddState(new KarenWanderState(), true);
        StateMachine.SetGraph(stateMachineGraph);
        StateMachine.StartBehaviour();
    }

    private void ConfigureCharacter()
    {
        int characterId = MonoSingleton<ResourceModule>.Instance.Npc.JerryCharacterId;
        AbstractCharacter character = MonoSingleton<DialogModule>.Instance.GetCharacterByReferenceIdentifier(characterId);
        AnimationSystem.Initialize(MonoSingleton<ResourceModule>.Instance.Crowd.GetMovieClipResource(), character);

        JerryConfiguration jerryConfiguration = MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<JerryConfiguration>();
        mEventNpc.Name = MonoSingleton<LocalizationDriver>.Instance.GetStringOrElse(jerryConfiguration.nameLocalizationId);
        mEventNpc.Title = MonoSingleton<LocalizationDriver>.Instance.GetStringOrElse(jerryConfiguration.titleLocalizationId);
        mEventNpc.Description = MonoSingleton<LocalizationDriver>.Instance.GetStringOrElse(jerryConfiguration.descriptionLocalizationId);
        mEventNpc.DescriptionButtonType = EventNPC.EDescriptionButtonType.None;
    }
}
