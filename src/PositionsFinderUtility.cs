using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks points on the convention floor for characters and spawned objects. The floor is the
/// square grid of ConventionEditorModule (CurrentGridSize cells of one unit from the module's
/// origin); points are clamped inside it.
/// </summary>
public static class PositionsFinderUtility
{
    /// <summary>
    /// Tries made to find a point that avoids the floor objects before giving up.
    /// </summary>
    private const int MaxValidationTries = 10;

    private static ConventionEditorModule Module
    {
        get { return ConventionEditorModule.Instance; }
    }

    /// <summary>
    /// A random point of the floor; with validateWater the point also has to lie outside every
    /// floor object's footprint (fountains and pools included), when one can be found.
    /// </summary>
    public static Vector3 FindRandomPositionWithinTheConvention(bool validateWater = false)
    {
        Vector3 position = RandomFloorPoint();
        for (int i = 0; validateWater && i < MaxValidationTries && IsOverAnyFloorObject(position); i++)
        {
            position = RandomFloorPoint();
        }
        return position;
    }

    /// <summary>
    /// A random point inside the footprint of a random floor object, or anywhere on the floor when
    /// the convention has none.
    /// </summary>
    public static Vector3 FindRandomPositionOverAnyFloorObject()
    {
        List<ConventionFloorObject> floorObjectList = Module.ConventionFloorObjectList;
        if (floorObjectList.Count == 0)
        {
            return FindRandomPositionWithinTheConvention();
        }

        ConventionFloorObject floorObject = floorObjectList[Random.Range(0, floorObjectList.Count)];
        Vector2 size = floorObject.ActiveGridSize;
        Vector3 center = floorObject.transform.position;
        return ClampWithinConvention(new Vector3(center.x + Random.Range(-size.x / 2f, size.x / 2f), center.y, center.z + Random.Range(-size.y / 2f, size.y / 2f)));
    }

    /// <summary>
    /// The nearest walkable point: the position itself, held inside the floor.
    /// </summary>
    public static Vector3 FindClosestPointOnNavMesh(Vector3 aPosition)
    {
        return ClampWithinConvention(aPosition);
    }

    public static Vector3 GetRandomPositionWithinCircle(Vector3 aCenter, float aRadius)
    {
        float angle = Random.Range(0f, Mathf.PI * 2f);
        float distance = aRadius * Mathf.Sqrt(Random.value);
        return ClampWithinConvention(new Vector3(aCenter.x + Mathf.Cos(angle) * distance, aCenter.y, aCenter.z + Mathf.Sin(angle) * distance));
    }

    public static Vector3 ClampWithinConvention(Vector3 aPosition)
    {
        Vector3 origin = Module.GridToWorldPosition(Vector2.zero);
        float size = Module.CurrentGridSize;
        return new Vector3(Mathf.Clamp(aPosition.x, origin.x, origin.x + size), aPosition.y, Mathf.Clamp(aPosition.z, origin.z, origin.z + size));
    }

    private static Vector3 RandomFloorPoint()
    {
        float size = Module.CurrentGridSize;
        return Module.GridToWorldPosition(new Vector2(Random.Range(0f, size), Random.Range(0f, size)));
    }

    private static bool IsOverAnyFloorObject(Vector3 aPosition)
    {
        return Module.ConventionFloorObjectList.Exists(floorObject =>
        {
            Vector2 half = floorObject.ActiveGridSize / 2f;
            Vector3 center = floorObject.transform.position;
            return Mathf.Abs(aPosition.x - center.x) <= half.x && Mathf.Abs(aPosition.z - center.z) <= half.y;
        });
    }
}
