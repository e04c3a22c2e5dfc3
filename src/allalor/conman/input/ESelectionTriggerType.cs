/*
 * Selection triggers are single bits, so they can be combined with bitwise OR.
 */
using UnityEngine;

namespace allalor.conman.input
{
    public enum ESelectionTriggerType : int
    {
        OnUp = 1 << 0,
        OnMove = 1 << 1,
        OnDown = 1 << 2
    }
}
