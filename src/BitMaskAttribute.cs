/*
 * Declares a parameterless Unity property attribute that carries no data or logic of its own.
 */
using UnityEngine;

public class BitMaskAttribute : PropertyAttribute
{
    public BitMaskAttribute()
    {
    }
}
