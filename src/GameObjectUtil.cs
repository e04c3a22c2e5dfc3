using UnityEngine;

/// <summary>
/// Creates the plain holder objects the game builds in code (module container, time contexts, buffs).
/// </summary>
public static class GameObjectUtil
{
    /// <summary>
    /// An empty object at the scene root, marked static because it only holds components and never
    /// moves.
    /// </summary>
    public static GameObject CreateStatic(string aName)
    {
        var gameObject = new GameObject(aName);
        gameObject.isStatic = true;
        return gameObject;
    }
}
