/*
 * Assembly-internal contract exposing a read-only isSingletonObject flag.
 */
using UnityEngine;

internal interface ISingletonMonoBehaviour
{
    bool isSingletonObject { get; }
}
