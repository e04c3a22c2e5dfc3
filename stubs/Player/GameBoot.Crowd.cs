// The start's part in the convention's crowd (stand-in for the engine's player): not the game's code. It
// builds the attendant prefab as its author would: the game's attendant parts on one object.
using System;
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
}
