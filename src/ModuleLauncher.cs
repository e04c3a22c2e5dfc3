/*
 * Loads each listed module resource in parallel, then instantiates each loaded target under a
 * persistent container object and finally invokes the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BelmeZa;
using UnityEngine;


public class ModuleLauncher : MonoBehaviour
{
    public string ContainerName;

    public RData CheatModuleRData;

    public List<RData> ModuleList;

    public void LaunchModules(Action aCallback)
    {
        // Inserts at index 0 on every call, so a second LaunchModules call adds the cheat module
        // again.
        AddCheatModuleToList();
        StartCoroutine(LaunchModulesCoroutine(aCallback));
    }

    private void AddCheatModuleToList()
    {
        ModuleList.Insert(0, CheatModuleRData);
    }


    private IEnumerator LaunchModulesCoroutine(Action aCallback)
    {
        var containerTransform = GameObjectUtil.CreateStatic(ContainerName).transform;
        // Keeps the container, and so every module parented to it, alive across scene loads.
        DontDestroyOnLoad(containerTransform.gameObject);


        // Waits until all Load coroutines have finished before any target is read.
        yield return MultiRoutine.StartCoroutines(this, ModuleList.Select(data => data.Load()).ToArray());

        for (var i = 0; i < ModuleList.Count; ++i)
        {
            var data = ModuleList[i];

            var moduleGameObject = GameObjectExtensions.Instantiate(data.target as GameObject);
            moduleGameObject.transform.SetParent(containerTransform);
            data.Dispose();
        }

        yield return null;


        aCallback();
    }
}
