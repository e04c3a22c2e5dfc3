/*
 * Serializable per-alien record; FromEnemyController copies only the normalized health from a live
 * controller.
 */
using System;

[Serializable]
public class AlienData
{
    public int UniqueId;
    public EEnemy ReferenceIdentifier;
    public float NormalizedHealth;

    public void FromEnemyController(EnemyController aEnemyController)
    {
        NormalizedHealth = aEnemyController.NormalizedHealth;
    }
}
