/*
 * Takes the Material held by each RData entry, disposes that entry, and assigns the collected
 * materials to this object's MeshRenderer, which Start does once. Unload empties the renderer's
 * material list again. IsLoaded stops a second load while materials are assigned.
 */
using BelmeZa;
using UnityEngine;

public class MaterialLoader : MonoBehaviour
{
    public RData[] materialRDatas;

    [HideInInspector]
    public bool IsLoaded;

    // Use this for initialization
    void Start ()
    {
        StartLoading();
    }


    public void StartLoading()
    {
        if (IsLoaded)
            return;

        LoadMaterials();
    }

    void LoadMaterials()
    {
        int arrayLength = materialRDatas.Length;

        Material[] materialArray = new Material[arrayLength];

        for(int i=0; i < arrayLength; i++)
        {
            var currentRData = materialRDatas[i];

            // Yields null when the target is not a Material; the slot keeps its index. The target
            // is read before Dispose runs.
            materialArray[i] = currentRData.target as Material;

            currentRData.Dispose();
        }

        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        meshRenderer.sharedMaterials = materialArray;
        IsLoaded = true;
    }

    public void Unload()
    {
        // An empty RData array blocks unloading.
        if (materialRDatas.Length == 0)
        {
            Debug.LogError("Won't unload the materials because the RData are not linked properly.");
            return;
        }
            
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        // An empty array, not null, clears every material slot.
        meshRenderer.sharedMaterials = new Material[0];
        IsLoaded = false;
    }

}
