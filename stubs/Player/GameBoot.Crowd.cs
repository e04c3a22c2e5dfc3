// The start's part in the convention's crowd (stand-in for the engine's player): not the game's code. It
// builds the crowd's prefabs as their author would: the game's parts on one object, the tags and colliders
// the attendants' detectors look for, and the art objects a look's states switch between.
using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public static partial class GameBoot
{
    /// <summary>
    /// The attendant's parts beside its controller (and the parts the controller requires): the ones its
    /// controller looks up on itself, the tweet follower, and the click detector that selects it.
    /// </summary>
    private static readonly Type[] AttendantParts =
    {
        typeof(AttendantController), typeof(AttendantProperties), typeof(TweetSender), typeof(TweetFollower),
        typeof(com.garrarel.conman.convention.attendee.ConventionAssetDetector), typeof(ConventionAssetFinder),
        typeof(allalor.conman.input.ClickDetector),
    };

    /// <summary>The attendant prefab under Resources "Prefabs/Crowd/Attendant/Attendant".</summary>
    private static void BuildAttendant()
    {
        Register("Prefabs/Crowd/Attendant", "Attendant", BuildPrefab("Attendant", AttendantParts));
    }

    /// <summary>
    /// The critter prefab under Resources "Prefabs/critters/Critter": its controller, look and click
    /// detector on one object, tagged "Critter" for the attendants who spot it.
    /// </summary>
    private static void BuildCritter()
    {
        GameObject critter = BuildPrefab("Critter", new[] { typeof(CritterController), typeof(AnimationSystem), typeof(allalor.conman.input.ClickDetector) });
        critter.tag = "Critter";
        Register("Prefabs/critters", "Critter", critter);
    }

    /// <summary>What the author of a prefab the game loads by path sets on it beyond its parts, by the asset's name.</summary>
    private static readonly Dictionary<string, Action<GameObject>> PrefabFills = new Dictionary<string, Action<GameObject>>
    {
        // The attendants' detectors know a puddle by its tag.
        { "vfx_vomit_puddle", prefab => prefab.tag = "VomitPuddle" },
        { "garbage_bin", FillGarbageBin },
        // A new game's Wray booth keeps its prefab's health (a reloaded one takes its template's): that
        // of its template, Booth042.
        { "WrayBooth", prefab => { Health health = prefab.GetComponent<Health>(); health.MaximumHealth = health.CurrentHealth = 100; } },
    };

    /// <summary>
    /// The garbage bin's look: its three fullness states, and the odour shown when full, a 2-unit sphere
    /// tagged "GarbageOdor" that the attendants' detectors smell.
    /// </summary>
    private static void FillGarbageBin(GameObject aLook)
    {
        GarbageBoothProperties properties = aLook.GetComponent<GarbageBoothProperties>();
        properties.StateGameObjectList = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            properties.StateGameObjectList[i] = new GameObject("State" + i);
            properties.StateGameObjectList[i].transform.SetParent(aLook.transform, false);
        }
        properties.FullnessFeedbackGameObject.tag = "GarbageOdor";
        properties.FullnessFeedbackGameObject.AddComponent<SphereCollider>().radius = 2f;
        properties.FullnessFeedbackGameObject.SetActive(false);
    }
}
