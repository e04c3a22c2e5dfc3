using UnityEngine;

/// <summary>
/// Instantiates a prefab as the game shows it: the copy keeps the prefab's name, without the
/// engine's "(Clone)" suffix, so objects can be found by the prefab name.
/// </summary>
public static class GameObjectExtensions
{
    public static GameObject Instantiate(this GameObject aPrefab)
    {
        var instance = Object.Instantiate(aPrefab);
        instance.name = aPrefab.name;
        return instance;
    }

    /// <summary>
    /// Like Instantiate, but the copy is named aName.
    /// </summary>
    public static GameObject InstantiateWithName(this GameObject aPrefab, string aName)
    {
        var instance = Object.Instantiate(aPrefab);
        instance.name = aName;
        return instance;
    }
}
