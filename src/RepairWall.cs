/*
 * Sizes and turns a repair wall, then gives both renderers one material cached in static
 * dictionaries by length and orientation, so walls with equal keys share it.
 */
using UnityEngine;
using System.Collections.Generic;

public class RepairWall : BoothWall
{
    public static Dictionary<float, Material> RepairWallNorthSouthMaterialInstances = new Dictionary<float, Material>();
    public static Dictionary<float, Material> RepairWallEastWestMaterialInstances = new Dictionary<float, Material>();
    public Renderer renderer1;
    public Renderer renderer2;

    public override void SetBoxSize(float aX, float rY, int type)
    {
        transform.localScale = new Vector3(aX, transform.localScale.y, transform.localScale.z);
        transform.eulerAngles = new Vector3(0.0f, rY, 0.0f);
        // A nonzero type uses the east-west cache and shifts the texture by 0.2. The vertical
        // scale of 0.2 then shows the band from 0.2 to 0.4.
        Dictionary<float, Material> t = type != 0 ? RepairWallEastWestMaterialInstances : RepairWallNorthSouthMaterialInstances;
        // Example: aX 6 gives key 1.5, so the texture repeats one and a half times across the
        // wall.
        float key = aX / 4.0f;

        if (t.ContainsKey(key))
        {
            renderer2.material = renderer1.material = t[key];
        }
        else
        {
            renderer1.material = new Material(renderer1.sharedMaterial);
            renderer1.material.mainTextureScale = new Vector2(key, 0.2f);
            renderer1.material.mainTextureOffset = new Vector2(0, type != 0 ? 0.2f : 0.0f);
            renderer2.material = renderer1.material;
            t.Add(key, renderer1.material);
        }
    }
}
