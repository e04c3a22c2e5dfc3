using BelmeZa;
using UnityEngine;

/// <summary>
/// The level editor's access to the player's coins: building a booth takes its cost and selling
/// one refunds part of it. Hands itself to the LevelEditorManager when the scene starts.
/// </summary>
public class InventoryComponent : MonoBehaviour
{
    void Start()
    {
        MonoSingleton<LevelEditorManager>.Instance.SetInventoryComponent(this);
    }

    public void AddUserMoney(int aAmount)
    {
        MonoSingleton<InventoryModule>.Instance.SoftCurrency.Add(aAmount);
    }

    public void SubstractUserMoney(int aAmount)
    {
        MonoSingleton<InventoryModule>.Instance.SoftCurrency.Substract(aAmount);
    }
}
