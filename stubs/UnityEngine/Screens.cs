// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
// Members the screen folders (020, 021) call that the other stand-in files lack.
using System;

namespace UnityEngine
{
    public static partial class Resources
    {
        public static Object GetBuiltinResource(Type type, string path) { return Load(path, type); }
    }
}
