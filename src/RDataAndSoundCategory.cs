/*
 * Gives RDataAndEnum a concrete, serializable subclass closed over ESoundCategory, with no members
 * of its own.
 */
using System;
using BelmeZa;
using UnityEngine;

[Serializable]
public class RDataAndSoundCategory:RDataAndEnum<ESoundCategory>
{

}
