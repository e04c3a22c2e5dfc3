/*
 * Sizes a wall along X and turns it about Y, then gives it a material cached in static
 * dictionaries by length and orientation, so walls with equal keys share one instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConstructionWall : BoothWall
{
    public static Dictionary<float, Material> ConventionWallWestEastMaterialInstances = new Dictionary<float, Material>();
    public static Dictionary<float, Material> ConventionWallNorthSouthMaterialInstances = new Dictionary<float, Material>();
    public Renderer renderer1;

    public override void SetBoxSize(float aX, float rY, int type)
    {
        transform.localScale = new Vector3(aX, transform.localScale.y, transform.localScale.z);
        transform.eulerAngles = new Vector3(0.0f, rY, 0.0f);
        // A nonzero type uses the west-east cache and offsets the texture by 0.5 to use its upper
        // half.
        Dictionary<float, Material> t = type != 0 ? ConventionWallWestEastMaterialInstances : ConventionWallNorthSouthMaterialInstances;
        // Example: aX 8 gives key 2, which repeats the texture twice; float keys must match
        // exactly to be reused.
        float key = aX / 4.0f;

        if (t.ContainsKey(key))
        {
            renderer1.material = t[key];
        }
        else
        {
            renderer1.material = new Material(renderer1.sharedMaterial);
            renderer1.material.mainTextureScale = new Vector2(key, 0.5f);
            renderer1.material.mainTextureOffset = new Vector2(0, type != 0 ? 0.5f : 0.0f);
            t.Add(key, renderer1.material);
        }
    }
}
