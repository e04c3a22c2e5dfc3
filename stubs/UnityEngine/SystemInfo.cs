// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
using System;

namespace UnityEngine
{
    /// <summary>Facts about the device, read from this machine.</summary>
    public static class SystemInfo
    {
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }
}
