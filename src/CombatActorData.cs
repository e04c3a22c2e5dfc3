/*
 * Serializable health, speed, strength and defense stats shared by player and enemy combat actors.
 */
using System;

[Serializable]
public class CombatActorData {

    #region Members

    public int Health;

    public int MaximumHealth;

    public float Speed;

    public int Strength;

    public float BlockMitigation;

    public float DefenseWindow;

    #endregion
}
