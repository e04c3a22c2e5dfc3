/*
 * Two dispatch kinds: COMMAND, the default at zero, and REPORT.
 */
using UnityEngine;

public enum CDDispatchType
{
    COMMAND,
    REPORT
}
