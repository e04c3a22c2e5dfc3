/*
 * Abstract base component holding a decoration buff's template, type and radius, with subclasses
 * supplying the Initialize step.
 */
using com.garrarel.conman.buff.type;
using UnityEngine;

[DisallowMultipleComponent]
public abstract class AbstractDecorationBuffer : MonoBehaviour
{
    public DecorationBuff Template { get; set; }
    public EDecorationBuff Type { get; set; }
    public float Radius { get; set; }

    public abstract void Initialize();
}
