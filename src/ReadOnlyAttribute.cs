/*
 * Declares a parameterless Unity property attribute that carries no data or logic of its own.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
    public ReadOnlyAttribute()
    {
    }
}
