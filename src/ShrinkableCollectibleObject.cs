/*
 * Halves the local scale on each call, so repeated calls compound.
 */
using BelmeZa;
using UnityEngine;

public class ShrinkableCollectibleObject : MonoBehaviour
{
    public void Shrink()
    {
        transform.localScale = transform.localScale / 2;
    }
}
