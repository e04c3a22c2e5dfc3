using System;

/// <summary>
/// A game event's character kept in the save (GenericSaveState.NpcList). No game code fills it yet,
/// so it holds nothing.
/// </summary>
[Serializable]
public class EventNPCData
{
}
