/*
 * Dispatch identifiers covering touch phases, convention size updates and input blocking.
 */
using UnityEngine;

public enum CDDispatchId
{
    NONE,
    TOUCH_DISPATCH_START,
    TOUCH_DISPATCH_END,
    TOUCH_START,
    TOUCH_UPDATE,
    TOUCH_END,
    CONVENTION_SIZE_UPDATE,
    INPUT_BLOCK
}
